// Stand-in for the engine's (Unity's) scene loading: unloads all but DontDestroyOnLoad objects, then calls the scene builder registered under the name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        /// <summary>Not an engine member: the host registers a builder for each scene name.</summary>
        public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        /// <summary>The name of the scene loaded last.</summary>
        public static string ActiveSceneName { get; private set; } = "";
        /// <summary>Frames an asynchronous load takes before it is done.</summary>
        public static int AsyncFrames = 10;

        static void Load(string name)
        {
            if (!Builders.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Engine.UnloadScene();
            ActiveSceneName = name;
            Debug.Log("Loaded scene " + name);
            Engine.BeginLoad();
            try { build(); } finally { Engine.EndLoad(); }
        }

        /// <summary>Not an engine member: loads a scene at once, as the player does with the first scene.</summary>
        public static void LoadNow(string name) => Load(name);

        /// <summary>Loads at the end of the current frame, as the engine does.</summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => Engine.AtEndOfFrame(() => Load(name));

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var ao = new AsyncOperation();
            int frame = 0;
            Action tick = null;
            tick = () =>
            {
                frame++;
                ao.progress = Math.Min(0.9f, 0.9f * frame / AsyncFrames);
                if (frame >= AsyncFrames) { ao.progress = 1f; ao.isDone = true; Load(name); }
                else Engine.AtEndOfFrame(tick);
            };
            Engine.AtEndOfFrame(tick);
            return ao;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}
