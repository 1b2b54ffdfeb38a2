// A stand-in for Unity: time, keys, logging, quitting, the cursor, inspector attributes, and the camera,
// renderers, materials and audio sources (nothing is drawn and no sound is played).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Every frame lasts a fixed 1/60 second scaled by timeScale, unlike Unity's measured frame
        /// time. A 3 second timer, for example, takes 180 frames.
        /// </summary>
        public static float deltaTime => timeScale / 60;
    }

    public enum KeyCode
    {
        A, D, E, Q, Space, Escape, UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public static class Input
    {
        internal static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && before.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        internal static bool quitting;

        // At the end of the frame every behaviour gets OnApplicationQuit and the host is told.
        public static void Quit()
        {
            quitting = true;
        }
    }

    public enum CursorLockMode
    {
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public class HideInInspector : Attribute
    {
    }

    public class Header : Attribute
    {
        public Header(string header)
        {
        }
    }

    public class Camera : Component
    {
        public bool orthographic;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c);
    }

    public class Material
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color GetColor(string name) => colors.GetValueOrDefault(name);

        public void SetColor(string name, Color color)
        {
            colors[name] = color;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = { new Material() };

        public Material material
        {
            get { return materials[0]; }
            set { materials[0] = value; }
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
