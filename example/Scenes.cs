/*
 * Builds each scene's objects in code when SceneManager asks for a scene by name. Build first
 * clears the static references that Program.Status reads, then lays out either the Menu or the rig
 * that all other scenes share. Make places a named, tagged object under an optional parent. Solid
 * gives an object a box collider and a renderer coloured through the "_Color1" material property,
 * and Wall and Platform build on both. Any name other than "Menu" goes to Level, which stops after
 * three doors for "LevelSelect" and otherwise adds the tower, three platforms, a key and a finish
 * sprite.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

// The scenes, built in code with what the scripts look up, as Unity would load them from scene files.
public static class Scenes
{
    /// <summary>
    /// Layer given to the four walls; Level turns it into the single-bit mask 1 &lt;&lt; 8 = 256
    /// for FollowCam.background.
    /// </summary>
    public const int backgroundLayer = 8;
    /// <summary>
    /// Menu sets only menuTower, and Level sets player and halo, so in any scene the others stay
    /// null; Status tests each one before using it.
    /// </summary>
    public static GameObject player, menuTower, halo;
    /// <summary>
    /// Kept as an empty array rather than null so that Status can query it in Menu and LevelSelect;
    /// only the level scenes replace it with three platforms.
    /// </summary>
    public static GameObject[] platforms = { };

    public static void Build(string name)
    {
        // Cleared on every build so that nothing from the scene just left is reported for the new
        // one.
        player = menuTower = halo = null;
        platforms = new GameObject[] { };
        if (name == "Menu")
        {
            Menu();
        }
        else
        {
            Level(name);
        }
    }

    static GameObject Make(string name, Vector3 position, Vector3 scale, string tag = "Untagged", Transform parent = null)
    {
        GameObject made = new GameObject(name);
        made.tag = tag;
        // The parent is assigned before the position, so the position setter takes the given value
        // as a world position and converts it under that parent.
        made.transform.parent = parent;
        made.transform.position = position;
        made.transform.localScale = scale;
        return made;
    }

    static GameObject Solid(GameObject made, Color color, bool trigger = false)
    {
        made.AddComponent<BoxCollider>().isTrigger = trigger;
        // The colour goes into "_Color1", the same property RandomColor later changes.
        made.AddComponent<Renderer>().material.SetColor("_Color1", color);
        return made;
    }

    static void Menu()
    {
        GameObject levelManager = new GameObject("LevelManager");
        for (int level = 0; level < 3; level++)
        {
            // Adds three AudioSource components to the one object, one per pass.
            levelManager.AddComponent<AudioSource>();
        }
        levelManager.AddComponent<LevelManager>();
        new GameObject("MetricManager").AddComponent<MetricManager>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("Canvas").AddComponent<MainMenu>();
        // Sits at the origin with AutoRotate; Status prints its position and forward.
        menuTower = Make("Tower", Vector3.zero, Vector3.one);
        menuTower.AddComponent<AutoRotate>();
    }

    // LevelSelect and the levels share one rig; the levels add the tower, its platforms, the key and the finish sprite.
    static void Level(string name)
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<AudioSource>();
        GameManager gameManager = manager.AddComponent<GameManager>();
        // The panel starts inactive, and ResumeButton is made its child, so the button is inactive
        // in the hierarchy until the panel is shown.
        gameManager.pausePanel = new GameObject("PausePanel");
        gameManager.pausePanel.SetActive(false);
        gameManager.firstButtonSelect = Make("ResumeButton", Vector3.zero, Vector3.one, "Untagged", gameManager.pausePanel.transform);
        Make("Canvas", Vector3.zero, Vector3.one, "UI").AddComponent<UI>();

        // At y .5 the player's unit box spans y 0 to 1, resting on Ground, whose box spans y -1 to
        // 0; z -7 is also the line of the doors and of Front Ledge.
        player = Make("Angel", new Vector3(0, .5f, -7), Vector3.one, "Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>();
        player.AddComponent<Player>();
        // Parented to the player so it moves with it; Status prints the camera's localPosition,
        // which is relative to the player.
        GameObject camera = Make("Main Camera", Vector3.zero, Vector3.one, "MainCamera", player.transform);
        camera.AddComponent<Camera>();
        FollowCam followCam = camera.AddComponent<FollowCam>();
        followCam.background = 1 << backgroundLayer;
        followCam.camPositionY = 2;
        followCam.camPositionZ = 20;
        // A free object in the scene root, not under the camera or the player.
        followCam.beforeRotateEmptyGameObject = Make("BeforeRotate", new Vector3(0, 12, -30), Vector3.one);

        // Four walls at ±40 on x and z, each 100 wide and tall, close the play area on
        // backgroundLayer.
        Wall("Wall Front", new Vector3(0, 0, 40), new Vector3(100, 100, 1), Color.red);
        Wall("Wall Left", new Vector3(-40, 0, 0), new Vector3(1, 100, 100), Color.green);
        Wall("Wall Back", new Vector3(0, 0, -40), new Vector3(100, 100, 1), Color.blue);
        Wall("Wall Right", new Vector3(40, 0, 0), new Vector3(1, 100, 100), Color.yellow);
        // A 24 by 24 slab centred on the origin whose top face is at y 0; it has no renderer.
        Make("Ground", new Vector3(0, -.5f, 0), new Vector3(24, 1, 24)).AddComponent<BoxCollider>();
        // Starts at the player's position.
        halo = Make("Halo", player.transform.position, Vector3.one);
        halo.AddComponent<SpriteRenderer>();
        halo.AddComponent<FollowSprites>();

        if (name == "LevelSelect")
        {
            for (int door = 1; door <= 3; door++)
            {
                // Doors at x 3, 6 and 9 on the player's line z -7; their trigger colliders mean
                // they don't block walking.
                GameObject made = Solid(Make("Door" + door, new Vector3(3 * door, 1, -7), new Vector3(1, 2, 1), "Door"), Color.white, true);
                Renderer renderer = made.GetComponent<Renderer>();
                // Four materials: three new ones, then the white one Solid already put on the
                // renderer, which moves to the last slot.
                renderer.materials = new[] { new Material(), new Material(), new Material(), renderer.material };
                made.AddComponent<AudioSource>();
                made.AddComponent<Door>();
            }
            return;
        }

        GameObject tower = Make("Tower", Vector3.zero, Vector3.one);
        BoxCollider towerBase = tower.AddComponent<BoxCollider>();
        towerBase.center = new Vector3(0, -.5f, 0);
        // The collider's centre of -.5 and size of 14 by 1 by 14 make a base from y -1 to 0 and x,
        // z -7 to 7, level with Ground's top. Touching it is what makes Player record this tower.
        towerBase.size = new Vector3(14, 1, 14);
        tower.AddComponent<CenterBlock>();

        // All three platforms are children of this one "Platforms" object.
        Transform group = new GameObject("Platforms").transform;
        // Each ledge sits at y 2.25 and is .5 tall, so its top is at 2.5. The order matters
        // because index 2 is the changing ledge used below.
        platforms = new[]
        {
            Platform("Front Ledge", new Vector3(4, 2.25f, -7), new Vector3(3, .5f, 1), Color.green, group),
            Platform("Red Ledge", new Vector3(-7, 2.25f, 0), new Vector3(1, .5f, 3), Color.red, group),
            Platform("Changing Ledge", new Vector3(7, 2.25f, 0), new Vector3(1, .5f, 3), Color.red, group)
        };
        // This ledge's colour is redrawn from red and green every 2 seconds.
        RandomColor randomColor = platforms[2].AddComponent<RandomColor>();
        randomColor.colors = new[] { Color.red, Color.green };
        randomColor.changeTime = 2;

        // Placed 1 above Front Ledge's top. As a trigger, it can be passed through and is seen by
        // Player.OnTriggerStay.
        GameObject key = Make("Key", new Vector3(4, 3.5f, -7), Vector3.one, "Key");
        key.AddComponent<AudioSource>();
        Solid(key, Color.yellow, true).AddComponent<Key>();

        // The three sprites are bare named Sprite objects with no image data.
        LevelFinish levelFinish = Make("LevelFinish", new Vector3(0, 8, 7), Vector3.one).AddComponent<LevelFinish>();
        levelFinish.gameObject.AddComponent<SpriteRenderer>();
        levelFinish.fenceBoard_color = new Sprite { name = "fenceBoard_color" };
        levelFinish.treeBushWindow_color = new Sprite { name = "treeBushWindow_color" };
        levelFinish.benchLightTulip_color = new Sprite { name = "benchLightTulip_color" };
    }

    static void Wall(string name, Vector3 position, Vector3 scale, Color color)
    {
        // The layer is set after Solid returns; the walls are solid, not triggers.
        Solid(Make(name, position, scale), color).layer = backgroundLayer;
    }

    static GameObject Platform(string name, Vector3 position, Vector3 scale, Color color, Transform group)
    {
        // The Obstacle component, rather than the tag, is what Player's collision handlers test
        // for.
        GameObject platform = Solid(Make(name, position, scale, "Obstacle", group), color);
        platform.AddComponent<Obstacle>();
        return platform;
    }
}
