// Not part of the real engine: the host side of the engine stand-in, which the host program and the
// tests call to register scenes, make prefabs, run frames and feed input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Game seconds per frame at timeScale 1.</summary>
        public static float FrameStep = 1f / 30f;

        /// <summary>Where Debug.Log*, OpenURL, Quit, Vibrate and the Android calls are written.</summary>
        public static Action<string> Log = Console.WriteLine;

        /// <summary>Every line sent to Log, for tests (cleared by Reset).</summary>
        public static readonly List<string> Logged = new List<string>();

        /// <summary>Every Java-side construction and call (AndroidJavaClass/AndroidJavaObject), cleared by Reset.</summary>
        public static readonly List<string> AndroidCalls = new List<string>();

        public static string StreamingAssetsPath = Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");
        public static string DeviceId = "stand-in-device";
        public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool QuitRequested;

        /// <summary>The scene a build index stands for: build makes its objects (with new GameObject, AddComponent...).</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            Engine.scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        /// <summary>
        /// An asset GameObject: not in the scene, no life cycle, kept across loads. Parent children to it before
        /// adding their components. Its null serialized fields are filled when a scene build ends or when it is
        /// first instantiated.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name);
            g.isAssetRoot = true;
            return g;
        }

        /// <summary>As Application.LoadLevel, but now.</summary>
        public static void LoadScene(int buildIndex) => Engine.LoadNow(buildIndex, false, null);

        /// <summary>Builds objects outside a scene load with the same rules (Awake after build returns, fields filled).</summary>
        public static void Build(Action build) => Engine.Build(build);

        public static void Frame() => Engine.Frame();

        public static void RunFor(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>The key is down during the next frame only.</summary>
        public static void PressKey(KeyCode key) => Engine.pendingKeys.Add(key);

        /// <summary>Live objects in the scene, DontDestroyOnLoad ones included, active or not; no prefabs.</summary>
        public static IEnumerable<GameObject> SceneObjects => Engine.LiveSceneObjects();

        public static T FindObjectOfType<T>(bool includeInactive = false) => Engine.FindComponents<T>(includeInactive).FirstOrDefault();
        public static IEnumerable<T> FindObjectsOfType<T>(bool includeInactive = false) => Engine.FindComponents<T>(includeInactive).ToList();

        /// <summary>The PlayerPrefs file; setting it clears the values in memory and reads the file if present.</summary>
        public static string PlayerPrefsPath
        {
            get { return PlayerPrefs.Path; }
            set { PlayerPrefs.Path = value; }
        }

        /// <summary>
        /// Destroys every object (scene, DontDestroyOnLoad and prefabs, with OnDisable/OnDestroy), drops coroutines,
        /// pending loads and physics contacts, sets time, frame count and timeScale back, clears PlayerPrefs in
        /// memory (and PlayerPrefsPath), Logged, AndroidCalls and QuitRequested. Registered scenes stay.
        /// </summary>
        public static void Reset()
        {
            Engine.Reset();
            PlayerPrefs.Clear();
            lock (Logged) Logged.Clear();
            lock (AndroidCalls) AndroidCalls.Clear();
            QuitRequested = false;
            InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
