using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class LevelManager : MonoBehaviour
{
    //tracks if levels have been completed or not
    public static bool level1Complete,level2Complete,level3Complete;

    //0 from main menu, 1 after tutorial level, 2 after level 2
    public static int currentLevel = 0;

    //audio player fixes for different levels
    private static AudioSource[] allAudio;

    private static LevelManager _instance;
    public static LevelManager Instance
    {
        get
        {
            return _instance;
        }
    }

    //help make sure there is one singleton used across levels
    private void Awake()
    {
        // The object is made persistent before the duplicate check. A second copy, brought in when
        // a scene reloads, destroys itself and returns, so _instance keeps pointing at the first
        // one.
        DontDestroyOnLoad(transform.gameObject);
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        //used for keyboard functions with above eventsystem
        lastSelect = new GameObject();

        //assignment of audio to an array to track if any are playing
        allAudio = GetComponents<AudioSource>();
    }

    void Update()
    {

        // Escape quits only while the scene named "Menu" is active.
        if (SceneManager.GetActiveScene().name == "Menu" && Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        // Clicking empty space clears the UI selection, and restoring the last one keeps keyboard
        // navigation working. Every scene needs an EventSystem, or EventSystem.current is null
        // here.
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            EventSystem.current.SetSelectedGameObject(lastSelect);
        }
        else
        {
            lastSelect = EventSystem.current.currentSelectedGameObject;
        }

    }

    public static GameObject lastSelect;

    public static void SetLastSelect(GameObject button)
    {
        lastSelect = button;
    }

    //levels are basic scene loading
    //audio used for background changes are assigned here aswell
    public static void LoadLevel1()
    {
        currentLevel = 0;
        SceneManager.LoadScene("LD-0");
        // The allAudio index equals the level index, so this object needs at least three
        // AudioSources in that order. Playing only when idle means reloading the same level keeps
        // its track going instead of restarting it.
        StopOtherMusic(0);
        if(!allAudio[0].isPlaying)
        {
            allAudio[0].Play();
        }
    }

    public static void LoadLevel2()
    {
        if(level1Complete)
        {
            currentLevel = 1;
            SceneManager.LoadScene("LD-1");
            StopOtherMusic(1);
            if (!allAudio[1].isPlaying)
            {
                allAudio[1].Play();
            }
        }
    }

    public static void LoadLevel3()
    {
        if(level2Complete)
        {
            currentLevel = 2;
            SceneManager.LoadScene("LD-2");
            StopOtherMusic(2);
            if (!allAudio[2].isPlaying)
            {
                allAudio[2].Play();
            }
        }
    }

    //stops the other levels' tracks so that only one background track plays
    private static void StopOtherMusic(int level)
    {
        for (int i = 0; i < allAudio.Length; i++)
        {
            if (i != level)
            {
                allAudio[i].Stop();
            }
        }
    }

    //not used
    private void OnTriggerEnter(Collider other)
    {
        
    }

    //when player finishes level they will be brought back to the level select
    public static void LevelSelectMainMenu()
    {

        SceneManager.LoadScene("LevelSelect");
    }


    //done to load menu or exit game with already coded buttons for everything
    //could have used for a next level button but didn't as of yet
    public static void LevelComplete()
    {

        //changes level complete depending on the level it was previously on
        if (currentLevel == 0)
        {
            // The flags are one ahead of currentLevel: finishing level 0 sets level1Complete,
            // which is the flag LoadLevel2 checks.
            level1Complete = true;
        }
        else if (currentLevel == 1)
        {
            level2Complete = true;
        }
        else if (currentLevel == 2)
        {
            level3Complete = true;
        }
        SceneManager.LoadScene("LevelSelect");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
