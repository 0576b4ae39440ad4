// Stand-in for Unity's Resources, AsyncOperation and SceneManager (not the engine): assets come from a registry the
// host fills, and scenes are builders the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done, m_Loaded;
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : m_Loaded ? 0.9f : 0f; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) { s_Assets[path] = asset; }
        public static Object Load(string path) { return s_Assets.TryGetValue(path, out Object o) && o ? o : null; }
        public static Object Load(string path, Type type)
        {
            Object o = Load(path);
            if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return type.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        /// <summary>
        /// The load finishes before this call returns here, while Unity's request completes on a
        /// later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path), m_Done = true, m_Loaded = true }; }
        /// <summary>
        /// This body is empty, unlike Unity, which frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_Done = true, m_Loaded = true }; }
        internal static void Clear() { s_Assets.Clear(); }
    }
}

namespace UnityEngine.SceneManagement
{
    // LoadScene/LoadSceneAsync take effect at the start of the next Engine.Step() (LoadScene outside a frame: at once).
    public static class SceneManager
    {
        static Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static List<Tuple<string, AsyncOperation>> s_Pending = new List<Tuple<string, AsyncOperation>>();

        public static void RegisterScene(string name, Action build) { s_Builders[name] = build; }

        public static void LoadScene(string sceneName)
        {
            if (Engine.s_InFrame) s_Pending.Add(Tuple.Create(sceneName, new AsyncOperation()));
            else Load(sceneName);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(Tuple.Create(sceneName, op));
            return op;
        }

        internal static void RunPending()
        {
            foreach (var p in s_Pending.ToArray())
            {
                p.Item2.m_Loaded = true;
                s_Pending.Remove(p);
                Load(p.Item1);
                p.Item2.m_Done = true;
            }
        }

        static void Load(string name)
        {
            if (!s_Builders.TryGetValue(name, out Action build)) throw new ArgumentException("Scene '" + name + "' is not registered (SceneManager.RegisterScene).");
            Engine.DestroyRoots(g => !g.m_DontDestroy);
            Engine.BuildDeferred(build);
        }

        internal static void Clear() { s_Builders.Clear(); s_Pending.Clear();}
    }
}
