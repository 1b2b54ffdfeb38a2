// A stand-in for Unity: the host's side of the engine (not a Unity API). The host holds keys and runs
// frames; Reset empties the world for the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        public static int frameCount { get; private set; }
        public static bool hasQuit { get; private set; }

        internal static List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // One frame of 1/60 s: keys, Awake and Start, physics, Update and coroutines, LateUpdate, end of frame.
        public static void Frame()
        {
            frameCount++;
            Input.before = Input.now;
            Input.now = new HashSet<KeyCode>(heldKeys);

            // Awake waits for the first frame in which the object is active and then runs
            // alongside Start, whereas Unity runs Awake while AddComponent on an active object is
            // still executing.
            MonoBehaviour[] starting = unstarted.Where(b => b.gameObject.activeInHierarchy).ToArray();
            unstarted.RemoveAll(b => starting.Contains(b) || !b.alive);
            foreach (MonoBehaviour behaviour in starting)
            {
                Send(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in starting)
            {
                Send(behaviour, "Start");
            }

            // Exactly one physics step per frame, before Update, whereas Unity steps physics on
            // its own fixed timestep, which can mean zero or several steps in a frame.
            Physics.Step();

            MonoBehaviour[] behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                Send(behaviour, "Update");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.StopAllCoroutines();
                }
                foreach (var coroutine in behaviour.coroutines.ToArray())
                {
                    if (coroutine.frame < frameCount && behaviour.coroutines.Contains(coroutine) && !Step(behaviour, coroutine.routine))
                    {
                        behaviour.coroutines.Remove(coroutine);
                    }
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                Send(behaviour, "LateUpdate");
            }

            EndOfFrame();
        }

        public static void Reset()
        {
            foreach (GameObject o in GameObject.all.ToArray())
            {
                Remove(o);
            }
            unstarted.Clear();
            heldKeys.Clear();
            Input.now.Clear();
            Physics.contacts.Clear();
            frameCount = 0;
            hasQuit = false;
            Time.timeScale = 1;
            Application.quitting = false;
            SceneManager.Reset();
            EventSystem.current = null;
        }

        static void EndOfFrame()
        {
            foreach (GameObject o in GameObject.all.ToArray())
            {
                if (o.dying)
                {
                    Remove(o);
                }
                foreach (Component component in o.components.Where(c => c.dying).ToArray())
                {
                    Remove(component);
                }
            }

            string scene = SceneManager.TakePending();
            if (scene != null)
            {
                foreach (GameObject o in GameObject.all.ToArray())
                {
                    if (!Kept(o))
                    {
                        Remove(o);
                    }
                }
                SceneManager.Build(scene);
            }

            if (Application.quitting)
            {
                Application.quitting = false;
                foreach (MonoBehaviour behaviour in Behaviours())
                {
                    Send(behaviour, "OnApplicationQuit");
                }
                hasQuit = true;
            }
        }

        static bool Kept(GameObject o) => o.kept || (o.transform.parent && Kept(o.transform.parent.gameObject));

        internal static void Remove(Object o)
        {
            o.destroyed = true;
            if (o is Component component)
            {
                component.gameObject.components.Remove(component);
                return;
            }
            GameObject gameObject = (GameObject)o;
            GameObject.all.Remove(gameObject);
            foreach (Component part in gameObject.components)
            {
                part.destroyed = true;
            }
            foreach (GameObject child in GameObject.all.Where(c => ReferenceEquals(c.transform.parent?.gameObject, gameObject)).ToArray())
            {
                Remove(child);
            }
        }

        internal static MonoBehaviour[] Behaviours()
        {
            // MonoBehaviour here has no enabled flag, so every started behaviour on an active
            // object gets Update and LateUpdate, whereas Unity skips disabled behaviours.
            return GameObject.all.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(b => b.gameObject.activeInHierarchy && !unstarted.Contains(b)).ToArray();
        }

        // Calls the message by name, private or public; an exception is printed and the frame goes on.
        internal static void Send(MonoBehaviour behaviour, string message, object argument = null)
        {
            if (!behaviour.alive || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(behaviour, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static bool Step(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                return routine.MoveNext() && owner.alive;
            }
            catch (Exception e)
            {
                Report(e);
                return false;
            }
        }

        static void Report(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }
    }
}
