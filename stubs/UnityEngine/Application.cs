// Stand-in for the game engine's application-level statics (not the real engine): Application, Time,
// Input, Screen, SystemInfo, QualitySettings, Handheld, Resources, Debug.
using System;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    /// <summary>A scene load (or other background work) that completes in a later frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone => done;
    }

    public static class Application
    {
        public static int loadedLevel => Engine.loadedLevel;
        public static string loadedLevelName => Engine.loadedLevelName;

        /// <summary>The load happens at the start of the next frame.</summary>
        public static void LoadLevel(int index) => Engine.QueueLoad(index, false, null);
        public static void LoadLevelAdditive(int index) => Engine.QueueLoad(index, true, null);

        /// <summary>Done at the start of the next frame, when the scene is built.</summary>
        public static AsyncOperation LoadLevelAsync(int index)
        {
            var op = new AsyncOperation();
            Engine.QueueLoad(index, false, op);
            return op;
        }

        public static NetworkReachability internetReachability => EngineHost.InternetReachability;
        public static string streamingAssetsPath => EngineHost.StreamingAssetsPath;
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) => Engine.Write("Application.OpenURL " + url);

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            Engine.Write("Application.Quit");
        }
    }

    public static class Time
    {
        public static float time => Engine.inFixed ? Engine.fixedTime : Engine.time;
        public static float deltaTime => Engine.inFixed ? Engine.fixedDeltaTime : Engine.deltaTime;
        public static float unscaledDeltaTime => Engine.unscaledDeltaTime;

        /// <summary>Wall-clock seconds since start (or since EngineHost.Reset).</summary>
        public static float realtimeSinceStartup => (float)Engine.clock.Elapsed.TotalSeconds;

        public static float fixedDeltaTime
        {
            get { return Engine.fixedDeltaTime; }
            set { Engine.fixedDeltaTime = Math.Max(0f, value); }
        }

        public static float timeScale
        {
            get { return Engine.timeScale; }
            set { Engine.timeScale = Math.Max(0f, value); }
        }
    }

    public enum KeyCode { Escape = 27 }

    /// <summary>Keys come from EngineHost.PressKey: down (and up) during the one next frame. No pointer.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 480;
        public static int height { get; private set; } = 800;
        public static int sleepTimeout { get; set; } = -2;

    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => EngineHost.DeviceId;
    }

    public static class QualitySettings
    {
        static int level = 3;

        public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = Mathf.Clamp(index, 0, names.Length - 1);
    }

    public static class Handheld
    {
        public static void Vibrate() => Engine.Write("Handheld.Vibrate");
    }

    /// <summary>There are no bundled assets: nothing to unload.</summary>
    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };
    }

    /// <summary>Every line goes to EngineHost.Log (and EngineHost.Logged).</summary>
    public static class Debug
    {

        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Engine.Write(Text(message));
        public static void LogError(object message) => Engine.Write("Error: " + Text(message));
        public static void LogException(Exception exception) => Engine.Write("Exception: " + exception);
    }
}
