// Stand-in of the Unity engine's Application, Time, Screen and Debug.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName = string.Empty;

        public static int targetFrameRate { get; set; } = -1;


        /// <summary>Scene loads take effect at the end of the frame; the last LoadLevel of a frame wins.</summary>
        public static void LoadLevel(string name)
        {
            Runtime.pendingLoad = name;
            Runtime.pendingAdditive.Clear();
        }

        public static void LoadLevelAdditive(string name)
        {
            Runtime.pendingAdditive.Add(name);
        }

        /// <summary>
        /// No browser opens here: the address is only logged and kept in EngineHost.OpenedUrls.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
            EngineHost.OpenedUrls.Add(url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.QuitRequested = true;
            PlayerPrefs.Save();
        }

        /// <summary>
        /// This user's folder for the game (UNITY_STANDIN_DATA, else under the local application data);
        /// PlayerPrefs live beside persistentDataPath, not inside it.
        /// </summary>
        internal static string DataRoot
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "laser-puzzle");
                return root;
            }
        }

        public static string persistentDataPath
        {
            get
            {
                var path = Path.Combine(DataRoot, "files");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                var english = culture.IsNeutralCulture || culture.Parent == CultureInfo.InvariantCulture ? culture.EnglishName : culture.Parent.EnglishName;
                SystemLanguage language;
                return Enum.TryParse(english, out language) ? language : SystemLanguage.Unknown;
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static int frameCount { get; private set; }

        /// <summary>
        /// Time, deltaTime and frameCount change only when the host calls this, one frame per call,
        /// not with real time as in Unity.
        /// </summary>
        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += dt;
            frameCount++;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 800 unless set, whereas Unity reports the real screen's size.
        /// </summary>
        public static int width { get; internal set; } = 1280;

        public static int height { get; internal set; } = 800;
    }

    public static class Debug
    {
        private static void Write(string line)
        {
            EngineHost.Log.Enqueue(line);
            Console.WriteLine(line);
        }

        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Write("Error: " + message);
        }

    }
}
