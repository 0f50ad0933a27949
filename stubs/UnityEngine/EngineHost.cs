// Stand-in of the Unity engine's host side, which no game script calls: the example and the tests use it
// to run frames, size the screen, press keys, move and press the mouse, type into the keyboard and build
// the objects of each scene the game loads.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Called with the scene's name when a LoadLevel (additive: true) takes effect.</summary>
        public static Action<string, bool> SceneBuilder;

        /// <summary>Every scene load that took effect, in order; an additive one starts with "+".</summary>
        public static readonly List<string> LoadedLevels = new List<string>();

        public static readonly List<string> OpenedUrls = new List<string>();

        public static bool QuitRequested;

        /// <summary>Every line that Debug.Log and its kin wrote, from any thread.</summary>
        public static readonly ConcurrentQueue<string> Log = new ConcurrentQueue<string>();

        /// <summary>When set, a frame in which a script threw ends by throwing that error.</summary>
        public static bool ThrowScriptErrors = true;

        internal static void SceneLoaded(string name, bool additive)
        {
            LoadedLevels.Add(additive ? "+" + name : name);
            if (SceneBuilder != null)
                SceneBuilder(name, additive);
        }

        /// <summary>Runs one frame, advancing Time by deltaTime seconds.</summary>
        public static void Frame(float deltaTime = 0.04f)
        {
            Time.Advance(deltaTime);
            Runtime.RunFrame();
            Input.EndFrame();
            if (ThrowScriptErrors && Runtime.errors.Count > 0)
            {
                var e = Runtime.errors[0];
                Runtime.errors.Clear();
                throw new Exception("A script threw during the frame: " + e.Message, e);
            }
        }

        public static void Frames(int count, float deltaTime = 0.04f)
        {
            for (int i = 0; i < count; i++)
                Frame(deltaTime);
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void RunFor(float seconds, float deltaTime = 0.04f)
        {
            float end = Time.time + seconds;
            while (Time.time < end)
                Frame(deltaTime);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>The key reads as pressed (GetKeyDown) during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.pendingKeys.Add(key);
        }

        public static void MoveMouse(Vector2 screenPosition)
        {
            Input.mousePosition = new Vector3(screenPosition.x, screenPosition.y, 0);
        }

        /// <summary>The left button goes down during the next frame.</summary>
        public static void PressMouse()
        {
            Input.pendingPress = true;
        }

        /// <summary>The left button comes up during the next frame.</summary>
        public static void ReleaseMouse()
        {
            Input.pendingRelease = true;
        }

        /// <summary>Where a world point lies on the screen through the main camera.</summary>
        public static Vector2 ScreenPoint(Vector3 world)
        {
            var v = Camera.main.WorldToViewportPoint(world);
            return new Vector2(v.x * Screen.width, v.y * Screen.height);
        }

        /// <summary>Presses over a world point, runs a frame, releases over another and runs a frame.</summary>
        public static void Drag(Vector3 fromWorld, Vector3 toWorld)
        {
            MoveMouse(ScreenPoint(fromWorld));
            PressMouse();
            Frame();
            MoveMouse(ScreenPoint(toWorld));
            ReleaseMouse();
            Frame();
        }

        public static void Click(Vector3 world)
        {
            Drag(world, world);
        }

        public static void Click(GameObject target)
        {
            Click(target.transform.position);
        }

        /// <summary>Types into the open on-screen keyboard and finishes it.</summary>
        public static void TypeOnKeyboard(string text)
        {
            var keyboard = TouchScreenKeyboard.current;
            keyboard.text = text;
            keyboard.done = true;
            keyboard.active = false;
        }

        /// <summary>Whether an on-screen keyboard is open.</summary>
        public static bool KeyboardOpen
        {
            get { return TouchScreenKeyboard.current != null && TouchScreenKeyboard.current.active; }
        }

        /// <summary>Reads the PlayerPrefs file again, as a new start of the game would.</summary>
        public static void ReloadPlayerPrefs()
        {
            PlayerPrefs.Load();
        }

        /// <summary>Destroys every object, forgets pending loads and records: a fresh scene for the host.</summary>
        public static void Reset()
        {
            Runtime.Reset();
            LoadedLevels.Clear();
            OpenedUrls.Clear();
            Log.Clear();
            QuitRequested = false;
            Input.Reset();
            TouchScreenKeyboard.current = null;
            Application.loadedLevelName = string.Empty;
        }

        /// <summary>Every object now in the scene, active or not.</summary>
        public static GameObject[] SceneObjects()
        {
            return Runtime.SceneObjects().ToArray();
        }
    }
}
