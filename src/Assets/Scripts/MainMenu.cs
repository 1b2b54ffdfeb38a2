/*
 * Hands menu button clicks to LevelManager's static loaders, which open levels 2 and 3 only after
 * the previous level is complete.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{

    public void LoadLevel1()
    {
        LevelManager.LoadLevel1();
    }

    public void LoadLevel2()
    {
        LevelManager.LoadLevel2();
    }

    public void LoadLevel3()
    {
        LevelManager.LoadLevel3();
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
