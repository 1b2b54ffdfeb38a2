using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts the game at its Menu and plays it from typed lines: KEY[+KEY...] [FRAMES], wait FRAMES, click METHOD, quit.
// Keys held by a line are let go in a frame of their own at the start of the next line.
public static class Program
{
    public static void Main()
    {
        Start();
        Console.WriteLine(Status());
        string line;
        while (!Engine.hasQuit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Exception cause = e.InnerException ?? e;
                Console.WriteLine(cause.GetType().Name + ": " + cause.Message);
            }
            Console.WriteLine(Status());
        }
        if (!Engine.hasQuit)
        {
            Application.Quit();
            Engine.Frame();
        }
    }

    // Loads the first scene and runs its first frame, as Unity does when the game starts.
    public static void Start()
    {
        Engine.Reset();
        SceneManager.buildScene = Scenes.Build;
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        Engine.Frame();
    }

    public static void Run(string line)
    {
        if (Engine.heldKeys.Count > 0)
        {
            Engine.heldKeys.Clear();
            Frames(1);
        }
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        if (words[0] == "click")
        {
            Click(words[1]);
            Frames(1);
            return;
        }
        if (words[0] != "wait")
        {
            Engine.heldKeys.UnionWith(words[0].Split('+').Select(Enum.Parse<KeyCode>));
        }
        Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
    }

    static void Frames(int count)
    {
        for (int frame = 0; frame < count && !Engine.hasQuit; frame++)
        {
            Engine.Frame();
        }
    }

    // As a UI button would: the public method of that name on the scene's behaviours that have it.
    static void Click(string method)
    {
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly,
                Type.EmptyTypes)?.Invoke(behaviour, null);
        }
    }

    public static string Status()
    {
        string status = "frame " + Engine.frameCount + " | " + SceneManager.GetActiveScene().name;
        if (Scenes.player)
        {
            Player player = Scenes.player.GetComponent<Player>();
            status += " | side " + GameManager.currentSide + " | player " + Scenes.player.transform.position
                + (Scenes.player.transform.localScale.x > 0 ? " facing right" : " facing left")
                + (player.lockedPlayer ? " locked" : "") + " | camera " + Camera.main.transform.localPosition
                + " | halo " + Scenes.halo.transform.position;
        }
        if (Scenes.menuTower)
        {
            status += " | tower " + Scenes.menuTower.transform.position + " facing " + Scenes.menuTower.transform.forward;
        }
        string[] hidden = Scenes.platforms.Where(p => !p.GetComponent<Renderer>().enabled).Select(p => p.name).ToArray();
        string[] done = new[] { LevelManager.level1Complete, LevelManager.level2Complete, LevelManager.level3Complete }
            .Select((complete, level) => complete ? "level " + (level + 1) : null).Where(level => level != null).ToArray();
        return status + " | time " + Time.timeScale + " | hidden: " + (hidden.Length > 0 ? string.Join(", ", hidden) : "none")
            + " | done: " + (done.Length > 0 ? string.Join(", ", done) : "none");
    }
}
