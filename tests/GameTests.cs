/*
 * Drives the game through Program.Start and Program.Run, using the same typed lines the example
 * reads. It then asserts on the active scene, the player's transform, platform renderers and
 * colliders, and static game state. Play restarts at the Menu and Then feeds more lines into that
 * run. Tests run one at a time because Engine, SceneManager, Input and the game's static fields
 * are shared. A few tests call Engine.Reset and build objects by hand to try Obstacle, CenterBlock
 * and PlatformObstacle1 outside a scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static GameManager.FourSide;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game played as the example plays it: its scenes, its typed lines, and what the game's own objects then hold.
public class GameTests : System.IDisposable
{
    /// <summary>
    /// These lines open level 1, walk and jump to the key, then wait 40 frames. The tests that
    /// press UpArrow afterwards depend on these exact frame counts.
    /// </summary>
    static readonly string[] toTheKey = { "click LoadLevel1", "RightArrow 6", "Space 25", "RightArrow 18", "wait 40" };

    static void Play(params string[] lines)
    {
        // The completion flags are static, so they survive earlier tests. Clearing them keeps
        // LoadLevel2 locked, as the first test expects.
        LevelManager.level1Complete = LevelManager.level2Complete = LevelManager.level3Complete = false;
        Program.Start();
        Then(lines);
    }

    static void Then(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
        }
    }

    static string Scene => SceneManager.GetActiveScene().name;
    static Transform Angel => Scenes.player.transform;
    static GameObject Platform(string name) => Scenes.platforms.Single(p => p.name == name);
    /// <summary>
    /// A platform counts as hidden when its renderer is disabled. It may still keep its collider.
    /// </summary>
    static bool Hidden(string name) => !Platform(name).GetComponent<Renderer>().enabled;
    /// <summary>
    /// Single throws when there is no such component, or more than one.
    /// </summary>
    static T Find<T>() where T : Component => Object.FindObjectsOfType<T>().Single();

    /// <summary>
    /// xUnit disposes the class after every test. This deletes the metrics files the quit writes,
    /// so the metrics test finds exactly one.
    /// </summary>
    public void Dispose()
    {
        foreach (string metrics in Directory.GetFiles(".", "YourGameName_metrics_*.txt"))
        {
            File.Delete(metrics);
        }
    }

    [Fact]
    public void MenuButtonsOpenALevelOnlyAfterTheOneBefore()
    {
        // Each click line runs one frame, and a scene load only takes effect at the end of that
        // frame.
        Play("click LoadLevel2");
        Assert.Equal("Menu", Scene);
        Then("click LoadLevel1");
        Assert.Equal("LD-0", Scene);
        Assert.True(LevelManager.Instance.GetComponents<AudioSource>()[0].isPlaying);
    }

    [Fact]
    public void MenuKeepsASelectedButtonAndEscapeQuits()
    {
        Play("wait 1");
        GameObject button = new GameObject("Level1Button");
        EventSystem.current.SetSelectedGameObject(button);
        Then("wait 1");
        // The selection is cleared on purpose, to check that one frame later the menu puts the
        // previous button back.
        EventSystem.current.SetSelectedGameObject(null);
        Then("wait 1");
        Assert.Same(button, EventSystem.current.currentSelectedGameObject);
        // On the menu, Escape quits the game rather than pausing it.
        Then("Escape");
        Assert.True(Engine.hasQuit);
    }

    [Fact]
    public void ArrowsWalkFacingTheWayAndATapJumpsLowerThanAHold()
    {
        Play("click LoadLevel1", "LeftArrow 12");
        Assert.True(Angel.position.x < -1 && Angel.localScale.x < 0);
        // Peak("Space 30") runs first, and each call waits 60 frames beforehand so the player is
        // standing again. A held jump must peak more than one unit above a tap.
        Assert.True(Peak("Space 30") > Peak("Space 1") + 1);
    }

    static float Peak(string jump)
    {
        // The jump line's keys are only let go at the start of the first "wait 1", so the sampling
        // starts while Space may still be held.
        Then("wait 60", jump);
        float peak = Angel.position.y;
        for (int frame = 0; frame < 60; frame++)
        {
            Then("wait 1");
            peak = Angel.position.y > peak ? Angel.position.y : peak;
        }
        return peak;
    }

    [Fact]
    public void DTurnsTheViewToTheLeftSide()
    {
        // "D" holds D for a single frame. The 20 waited frames give the turn time to finish before
        // the checks.
        Play("click LoadLevel1", "D", "wait 20");
        Assert.Equal(Left, GameManager.currentSide);
        // Facing the Left side puts the player's right along +z, at x = 7 to three decimal places.
        Assert.Equal(Vector3.forward, Angel.right);
        Assert.Equal(7, Angel.position.x, 3);
        Assert.Equal(1 / 3f, Find<FollowCam>().H, 3);
        Assert.True(Hidden("Front Ledge"));
    }

    [Fact]
    public void TheSidesWrapRoundBothWays()
    {
        // Four D turns must cycle Left, Back, Right, Front. Four A turns must cycle back the other
        // way and end with right along +x again.
        Play("click LoadLevel1");
        foreach (GameManager.FourSide side in new[] { Left, Back, Right, Front })
        {
            Then("D", "wait 20");
            Assert.Equal(side, GameManager.currentSide);
        }
        foreach (GameManager.FourSide side in new[] { Right, Back, Left, Front })
        {
            Then("A", "wait 20");
            Assert.Equal(side, GameManager.currentSide);
        }
        Assert.Equal(Vector3.right, Angel.right);
    }

    [Fact]
    public void PlatformsOfTheBackgroundHueHideUnlessTheViewIsTheirOwnSide()
    {
        // On the Front side, Red Ledge is hidden and its colliders are triggers. After turning to
        // Left it is shown and solid.
        Play("click LoadLevel1", "wait 1");
        Assert.True(Hidden("Red Ledge"));
        Assert.All(Platform("Red Ledge").GetComponents<BoxCollider>(), c => Assert.True(c.isTrigger));
        Assert.False(Hidden("Front Ledge"));
        // The ledge is recoloured green before the turn, and must then be visible on the Left
        // side.
        Platform("Changing Ledge").GetComponent<Renderer>().material.SetColor("_Color1", Color.green);
        Then("D", "wait 20");
        Assert.True(Hidden("Front Ledge"));
        Assert.False(Hidden("Changing Ledge"));
        Assert.False(Hidden("Red Ledge"));
        Assert.All(Platform("Red Ledge").GetComponents<BoxCollider>(), c => Assert.False(c.isTrigger));
    }

    [Fact]
    public void ARandomColorPlatformChangesAndIsHiddenAfresh()
    {
        Play("click LoadLevel1", "wait 1");
        Assert.True(Hidden("Changing Ledge"));
        // A palette holding only blue makes the next colour change predictable, whenever it
        // happens within the 120 frames.
        Platform("Changing Ledge").GetComponent<RandomColor>().colors = new[] { Color.blue };
        Then("wait 120");
        Assert.Equal(Color.blue, Platform("Changing Ledge").GetComponent<Renderer>().material.GetColor("_Color1"));
        Assert.False(Hidden("Changing Ledge"));
    }

    [Theory]
    [InlineData("Q 30")]
    [InlineData("E 150")]
    public void HoldingQOrEPeeksAndLettingGoComesBack(string peek)
    {
        Play("click LoadLevel1", "wait 1");
        // The stub's deltaTime is 1/60, so 10 seconds is 600 frames, longer than the 150 frames E
        // is held.
        Platform("Changing Ledge").GetComponent<RandomColor>().changeTime = 10; //no change of colour while peeking
        Then(peek);
        Assert.True(Scenes.player.GetComponent<Player>().lockedPlayer);
        Assert.NotEqual(new Vector3(0, 2, -20), Camera.main.transform.localPosition);
        Assert.False(Hidden("Red Ledge"));
        // Letting go takes a frame of its own before this line's frame, so the camera has two
        // frames to return to (0, 2, -20).
        Then("wait 1");
        Assert.False(Scenes.player.GetComponent<Player>().lockedPlayer);
        Assert.Equal(new Vector3(0, 2, -20), Camera.main.transform.localPosition);
        Assert.True(Hidden("Red Ledge"));
    }

    [Fact]
    public void EscapePausesAndEscapeOrResumeGoesOn()
    {
        // Escape pauses by setting timeScale to 0, opens the pause panel and selects its first
        // button.
        Play("click LoadLevel1", "Escape");
        GameManager manager = Find<GameManager>();
        Assert.Equal(0, Time.timeScale);
        Assert.True(manager.pausePanel.activeSelf);
        Assert.Same(manager.firstButtonSelect, EventSystem.current.currentSelectedGameObject);
        Then("Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.False(manager.pausePanel.activeSelf);
        // The click line first lets go of Escape in a frame of its own, then calls Resume.
        Then("Escape", "click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(manager.pausePanel.activeSelf);
    }

    [Fact]
    public void PauseButtonsRestartGoToLevelSelectAndQuit()
    {
        // Walking 12 frames moves the player away from the start, so Restart has to put it back at
        // (0, 0.5, -7).
        Play("click LoadLevel1", "RightArrow 12", "Escape", "click RestartLevel");
        Assert.Equal("LD-0", Scene);
        Assert.Equal(new Vector3(0, .5f, -7), Angel.position);
        // From the pause panel, MainMenu leads to the LevelSelect scene, not to the Menu.
        Then("Escape", "click MainMenu");
        Assert.Equal("LevelSelect", Scene);
        Then("click QuitGame");
        Assert.True(Engine.hasQuit);
    }

    [Fact]
    public void FallingBelowTheDeathHeightRespawnsFacingFront()
    {
        // A turns the view to the Right side. The player walks off and falls, and after 100 frames
        // must be back at the front start, facing +x.
        Play("click LoadLevel1", "A", "wait 20", "RightArrow 90", "wait 100");
        Assert.Equal(Front, GameManager.currentSide);
        Assert.Equal(new Vector3(0, .5f, -7), Angel.position);
        Assert.Equal(Vector3.right, Angel.right);
    }

    [Fact]
    public void UpAtTheKeyFinishesTheLevelAndOpensTheNext()
    {
        Play(toTheKey);
        Key key = Find<Key>();
        LevelFinish finish = Find<LevelFinish>();
        // Two frames of UpArrow at the key deactivate it, play its sound and swap the fence
        // sprite.
        Then("UpArrow 2");
        Assert.False(key.gameObject.activeSelf);
        Assert.True(key.GetComponent<AudioSource>().isPlaying);
        Assert.Same(finish.fenceBoard_color, finish.GetComponent<SpriteRenderer>().sprite);
        Then("wait 245");
        Assert.Equal("LevelSelect", Scene);
        Assert.True(LevelManager.level1Complete);
        // This calls the static loader directly rather than clicking, so one frame must pass
        // before LD-1 is active.
        LevelManager.LoadLevel2();
        Then("wait 1");
        Assert.Equal("LD-1", Scene);
        AudioSource[] music = LevelManager.Instance.GetComponents<AudioSource>();
        // Only the second of the three music sources plays in LD-1.
        Assert.Equal(new[] { false, true, false }, music.Select(track => track.isPlaying));
    }

    [Fact]
    public void UpAtADoorLoadsItsLevelEvenPressedOnTheWayIn()
    {
        // Up is pressed together with Right while still walking in, and the door must still load
        // LD-0.
        Play("click LoadLevel1", "Escape", "click MainMenu", "RightArrow 11", "RightArrow+UpArrow 4");
        Assert.Equal("LD-0", Scene);
        Then("Escape", "click MainMenu", "RightArrow 35", "wait 1", "UpArrow");
        Assert.Equal("LD-1", Scene);
    }

    [Fact]
    public void ADoorOpensOnlyForTheAngelPressingUp()
    {
        Play("click LoadLevel1", "Escape", "click MainMenu", "RightArrow 35", "wait 30");
        Assert.Equal("LevelSelect", Scene);
        // Renaming the player stops the door from opening, so the door goes by the object's name.
        Scenes.player.name = "Ghost";
        Then("UpArrow");
        Assert.Equal("LevelSelect", Scene);
    }

    [Fact]
    public void MetricsCountFallsFromAndReachesOfEachPlatform()
    {
        Play(toTheKey);
        Then("LeftArrow 15", "wait 40", "RightArrow 2", "Space 25", "RightArrow 10", "wait 40", "UpArrow 2", "wait 245",
            "click QuitGame");
        // The file is split at its second heading. The part before holds counts of falls and the
        // part after holds counts of reaches.
        string[] metrics = File.ReadAllText(Directory.GetFiles(".", "YourGameName_metrics_*.txt").Single())
            .Split("Platforms player was trying to reach");
        Assert.Contains("Platform name: Front Ledge | Parent group: Platforms | Count: 1", metrics[0]);
        Assert.Contains("Platform name: Front Ledge | Parent group: Platforms | Count: 2", metrics[1]);
    }

    [Fact]
    public void TheTowerGivesItsPlatformsSideCollidersOffOnTheirOwnSide()
    {
        Play("click LoadLevel1", "wait 1");
        BoxCollider[] ledge = Platform("Front Ledge").GetComponents<BoxCollider>();
        // The tower adds two side colliders to the ledge, at its x edges -7 and 7. Both are off
        // while the view is on the ledge's own Front side.
        Assert.Equal(3, ledge.Length);
        Assert.Equal(-7, ledge[1].bounds.min.x, 3);
        Assert.Equal(7, ledge[2].bounds.max.x, 3);
        Assert.False(ledge[1].enabled || ledge[2].enabled);
        Then("A", "wait 20");
        Assert.True(ledge[1].enabled && ledge[2].enabled);

        // A tower at x = 30 with no scene around it must still give a nearby Obstacle its two
        // extra colliders after one frame.
        Engine.Reset();
        GameObject tower = new GameObject();
        tower.transform.position = new Vector3(30, 0, 0);
        tower.AddComponent<CenterBlock>();
        GameObject platform = new GameObject { tag = "Obstacle" };
        platform.transform.position = new Vector3(30, 2, -7);
        platform.AddComponent<BoxCollider>();
        platform.AddComponent<Obstacle>();
        Engine.Frame();
        Assert.Equal(3, platform.GetComponents<BoxCollider>().Length);
    }

    [Fact]
    public void AnObstacleTakesTheNearestSideAndTheCornerOfEachTurn()
    {
        Engine.Reset();
        // The four corners of a 14 by 14 square. Each platform sits at the middle of one edge, and
        // the side it finds must match that edge.
        Vector3 c1 = new Vector3(-7, 0, -7), c2 = new Vector3(7, 0, -7), c3 = new Vector3(7, 0, 7), c4 = new Vector3(-7, 0, 7);
        Obstacle obstacle = null;
        var sides = new Dictionary<GameManager.FourSide, Vector3>
        {
            [Front] = new Vector3(0, 2, -7), [Left] = new Vector3(7, 2, 0), [Back] = new Vector3(0, 2, 7), [Right] = new Vector3(-7, 2, 0)
        };
        foreach (var side in sides)
        {
            GameObject platform = new GameObject();
            platform.transform.position = side.Value;
            platform.AddComponent<BoxCollider>();
            // After the loop, obstacle is the last platform built, and the turn table below runs
            // on it.
            obstacle = platform.AddComponent<Obstacle>();
            obstacle.SetCorners(c1, c2, c3, c4);
            obstacle.SetHiddenColliderSide();
            Assert.Equal(side.Key, obstacle.GetSideToHideColliders());
        }
        // Each turn maps to the corner shared by its two sides; for example, Front to Right goes
        // to c1 (-7, 0, -7).
        var turns = new (GameManager.FourSide from, GameManager.FourSide to, Vector3 corner)[]
        {
            (Front, Right, c1), (Front, Left, c2), (Left, Front, c2), (Left, Back, c3),
            (Back, Left, c3), (Back, Right, c4), (Right, Front, c1), (Right, Back, c4)
        };
        foreach (var turn in turns)
        {
            obstacle.SetPreviousSide(turn.from);
            Assert.Equal(turn.corner, obstacle.GetMoveToLocation(turn.to));
        }
    }

    [Fact]
    public void AnOlderPlatformTurnsOffItsExtraCollidersAtStart()
    {
        Engine.Reset();
        GameObject platform = new GameObject();
        for (int collider = 0; collider < 3; collider++)
        {
            platform.AddComponent<BoxCollider>();
        }
        platform.AddComponent<PlatformObstacle1>();
        Engine.Frame();
        // After the first frame only the first of the three colliders stays enabled.
        Assert.Equal(new[] { true, false, false }, platform.GetComponents<BoxCollider>().Select(c => c.enabled));
    }

    [Fact]
    public void TheMenuTowerTurnsAndLowersAndTheHaloFollowsThePlayer()
    {
        // Holding Down for 30 frames on the menu lowers the tower below -0.9 and turns it away
        // from +z.
        Play("DownArrow 30");
        Assert.True(Scenes.menuTower.transform.position.y < -.9f);
        Assert.NotEqual(Vector3.forward, Scenes.menuTower.transform.forward);
        Then("click LoadLevel1", "RightArrow 12");
        // The halo must sit 2 units above the player after walking.
        Assert.Equal(Angel.position + new Vector3(0, 2, 0), Scenes.halo.transform.position);
    }
}
