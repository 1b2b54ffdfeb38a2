/*
 * Swaps this object's sprite to a colour version when the player finishes a level. Start first
 * sets the BW sprites on any assigned renderers, then finds the object tagged Player and
 * subscribes three handlers to its levelComplete event. When the event fires, each handler checks
 * LevelManager.currentLevel, and only the matching handler changes the sprite.
 */
using UnityEngine;

public class LevelFinish : MonoBehaviour
{
    private Material[] material;
    private SpriteRenderer rendFenceBoard;
    private SpriteRenderer rendTreeBushWindow;
    private SpriteRenderer rendbenchLightTulip;
    private int level0;
    private int level1;
    private int level2;
    private Sprite rendFenceBoard_BW;
    private Sprite rendtreeBushWindo_BW;
    private Sprite rendbenchLightTulip_BW;
    public Sprite fenceBoard_color;
    public Sprite treeBushWindow_color;
    public Sprite benchLightTulip_color;
    private bool level0Complete;
    private Player player;
    // Start is called before the first frame update
    void Start()
    {
        if (rendFenceBoard)
        {
            rendFenceBoard.GetComponent<SpriteRenderer>().sprite = rendFenceBoard_BW;
        }
        if (rendTreeBushWindow)
        {
            rendTreeBushWindow.GetComponent<SpriteRenderer>().sprite = rendtreeBushWindo_BW;
        }
        if (rendbenchLightTulip)
        {
            rendbenchLightTulip.GetComponent<SpriteRenderer>().sprite = rendbenchLightTulip_BW;
        }
        // FindGameObjectWithTag returns null when nothing has the Player tag, and the chained
        // GetComponent then throws, so every scene using this needs a tagged player.
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        // All three handlers run on every event, and the currentLevel checks let at most one act.
        // For example, currentLevel 1 shows treeBushWindow_color.
        player.levelComplete += level0ChangeColor;
        player.levelComplete += level1ChangeColor;
        player.levelComplete += level2ChangeColor;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void level0ChangeColor()
    {
        if(LevelManager.currentLevel == 0)
        {
            GetComponent<SpriteRenderer>().sprite = fenceBoard_color;
        }
    }
    public void level1ChangeColor()
    {
        if(LevelManager.currentLevel == 1)
        {
            GetComponent<SpriteRenderer>().sprite = treeBushWindow_color;
        }
    }
    public void level2ChangeColor()
    {
        if(LevelManager.currentLevel == 2)
        {
            GetComponent<SpriteRenderer>().sprite = benchLightTulip_color;
        }
    }

}
