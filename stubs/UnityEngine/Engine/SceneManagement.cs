// Stand-in for the Unity engine: SceneManager keeps track of loaded scenes by name; async loads complete on the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>A scene by name; no scene files exist, so a loaded scene starts empty.</summary>
    public struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public string name { get => SceneManager.Info(this)?.name; set { var i = SceneManager.Info(this); if (i != null) i.name = value; } }
        public int buildIndex => SceneManager.Info(this)?.buildIndex ?? -1;
        public GameObject[] GetRootGameObjects()
        {
            var h = m_Handle;
            return GameObject.s_All.Where(g => g && g.transform.parent == null && g.m_Scene.m_Handle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        internal sealed class SceneInfo { public int handle; public string name; public string path; public int buildIndex = -1; public bool loaded; }

        static readonly List<SceneInfo> s_Loaded = new List<SceneInfo>();
        static readonly List<(SceneInfo scene, LoadSceneMode mode, AsyncOperation op, bool unload)> s_Pending = new List<(SceneInfo, LoadSceneMode, AsyncOperation, bool)>();
        static int s_NextHandle = 1;
        static SceneInfo s_Active;

        /// <summary>Scene names in build order: UNITY_BUILD_SCENES (comma list); by default none, and an index load fails.</summary>
        static string[] BuildScenes => (Environment.GetEnvironmentVariable("UNITY_BUILD_SCENES") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            // the first scene the player opens
            s_Active = new SceneInfo { handle = s_NextHandle++, name = BuildScenes.FirstOrDefault() ?? "Main", buildIndex = 0, loaded = true };
            // The path is always built as Assets/Scenes/<name>.unity, here and in NewInfo; in
            // Unity it is wherever the scene asset lies.
            s_Active.path = "Assets/Scenes/" + s_Active.name + ".unity";
            s_Loaded.Add(s_Active);
        }

        internal static SceneInfo Info(Scene s) => s_Loaded.FirstOrDefault(i => i.handle == s.m_Handle) ?? s_Pending.Select(p => p.scene).FirstOrDefault(i => i.handle == s.m_Handle);

        public static int sceneCount => s_Loaded.Count;

        public static Scene GetActiveScene() => new Scene(s_Active.handle);
        public static bool SetActiveScene(Scene scene)
        {
            var i = s_Loaded.FirstOrDefault(x => x.handle == scene.m_Handle && x.loaded);
            if (i == null) return false;
            var old = GetActiveScene();
            s_Active = i;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        /// <summary>Moves a root object into another loaded scene (it goes when that scene unloads).</summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.m_Scene = scene;
        public static Scene GetSceneAt(int index) => new Scene(s_Loaded[index].handle);
        public static Scene GetSceneByName(string name) { var i = s_Loaded.FirstOrDefault(x => x.name == name || x.path == name); return new Scene(i?.handle ?? 0); }

        static SceneInfo NewInfo(string name, int buildIndex)
        {
            var scenes = BuildScenes;
            // A name missing from UNITY_BUILD_SCENES still loads here, with build index -1; Unity
            // logs an error and returns null for a scene not in the build settings.
            if (buildIndex < 0) buildIndex = Array.IndexOf(scenes, name);
            else if (buildIndex < scenes.Length) name = scenes[buildIndex];
            else { Debug.LogError("Scene with build index: " + buildIndex + " couldn't be loaded because it has not been added to the build settings."); return null; }
            return new SceneInfo { handle = s_NextHandle++, name = name, path = "Assets/Scenes/" + name + ".unity", buildIndex = buildIndex };
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => QueueLoad(NewInfo(sceneName, -1), mode);

        static AsyncOperation QueueLoad(SceneInfo info, LoadSceneMode mode)
        {
            if (info == null) return null;
            var op = new AsyncOperation();
            s_Pending.Add((info, mode, op, false));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => QueueUnload(s_Loaded.FirstOrDefault(x => x.name == sceneName));

        static AsyncOperation QueueUnload(SceneInfo info)
        {
            if (info == null || s_Loaded.Count(x => x.loaded) <= 1 && info.loaded) return null;
            var op = new AsyncOperation();
            s_Pending.Add((info, LoadSceneMode.Additive, op, true));
            return op;
        }

        /// <summary>Carries out pending loads and unloads: called once a frame by EngineLoop.RunFrame.</summary>
        internal static void Tick()
        {
            if (s_Pending.Count == 0) return;
            var batch = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (var (info, mode, op, unload) in batch)
            {
                if (unload) { Unload(info); op.Complete(); continue; }
                if (!op.allowSceneActivation) { op.progress = 0.9f; s_Pending.Add((info, mode, op, unload)); continue; }
                if (mode == LoadSceneMode.Single)
                    foreach (var old in s_Loaded.ToArray()) Unload(old);
                info.loaded = true;
                s_Loaded.Add(info);
                if (mode == LoadSceneMode.Single || s_Active == null || !s_Active.loaded) s_Active = info;
                Time.MarkLevelLoad();
                var scene = new Scene(info.handle);
                Debug.Log("Scene loaded: " + info.name);
                sceneLoaded?.Invoke(scene, mode);
                op.Complete();
            }
        }

        static void Unload(SceneInfo info)
        {
            var scene = new Scene(info.handle);
            foreach (var root in scene.GetRootGameObjects())
                if (!root.m_DontDestroy) root.DestroyNow();
            info.loaded = false;
            s_Loaded.Remove(info);
            sceneUnloaded?.Invoke(scene);
        }
    }
}
