// Stand-in for the Unity engine's player loop (not the engine): the frame loop, object lifetimes, messages and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances game time by this fixed amount, whatever real time has passed. In
        /// Unity, deltaTime follows the actual frame time.
        /// </summary>
        public static float FixedStep = 1f / 60f;

        internal class PendingInvoke { public MonoBehaviour m_Target; public string m_Method; public float m_Due; }

        internal static List<GameObject> s_Objects = new List<GameObject>(), s_Assets = new List<GameObject>();
        internal static List<Tuple<Object, float>> s_DestroyQueue = new List<Tuple<Object, float>>();
        internal static List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        internal static bool s_Deferring, s_BuildingAsset, s_InFrame;

        internal static void Register(GameObject g) { (g.m_Asset ? s_Assets : s_Objects).Add(g); }

        public static GameObject CreateAsset(Func<GameObject> build)
        {
            bool was = s_BuildingAsset;
            s_BuildingAsset = true;
            int first = s_Assets.Count;
            GameObject go;
            try { go = build(); }
            finally { s_BuildingAsset = was; }
            foreach (GameObject g in s_Assets.Skip(first).ToArray()) foreach (Component c in g.m_Components) Cloner.Normalize(c, 0);
            return go;
        }

        // Runs build with Awake/OnEnable held back, then delivers them in creation order.
        internal static void BuildDeferred(Action build)
        {
            bool was = s_Deferring;
            s_Deferring = true;
            try { build(); }
            finally { s_Deferring = was; }
            if (was) return;
            List<Component> list = AllComponents().Where(c => !c.m_Awoken || (c.EngineEnabled && !c.m_EnableCalled)).ToList();
            foreach (Component c in list) Cloner.Normalize(c, 0);
            foreach (Component c in list.OrderBy(c => c.m_Id)) ActivateComponent(c);
        }

        internal static IEnumerable<Component> AllComponents()
        {
            return s_Objects.ToArray().Where(g => g).SelectMany(g => g.m_Components.ToArray());
        }
        static IEnumerable<MonoBehaviour> Running()
        {
            return AllComponents().OfType<MonoBehaviour>().ToArray().Where(m => m && m.m_EnableCalled && m.gameObject.activeInHierarchy);
        }

        internal static void Activate(GameObject go)
        {
            if (go.m_Asset || s_Deferring || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray()) ActivateComponent(c);
            foreach (Transform ch in go.transform.m_Children.ToArray()) Activate(ch.gameObject);
        }

        internal static void ActivateComponent(Component c)
        {
            if (!c || c.gameObject.m_Asset || s_Deferring || !c.gameObject.activeInHierarchy) return;
            if (!c.m_Awoken) { c.m_Awoken = true; c.OnEngineAwake(); }
            if (c && c.EngineEnabled && !c.m_EnableCalled && c.gameObject.activeInHierarchy)
            {
                c.m_EnableCalled = true;
                c.OnEngineEnable();
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                DisableComponent(c);
                if (c is MonoBehaviour m) m.StopAllCoroutines();
            }
            foreach (Transform ch in go.transform.m_Children.ToArray()) Deactivate(ch.gameObject);
        }

        internal static void DisableComponent(Component c)
        {
            if (!c.m_EnableCalled) return;
            c.m_EnableCalled = false;
            c.OnEngineDisable();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy) { g.m_ActiveSelf = false; Deactivate(g); }
                DestroyTree(g);
                Transform t = g.transform;
                if (t.m_Parent != null) Refs.Remove(t.m_Parent.m_Children, t);
                t.m_Parent = null;
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                DisableComponent(c);
                if (c.m_Awoken) c.OnEngineDestroy();
                Refs.Remove(c.gameObject.m_Components, c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        // As when Unity unloads a scene or quits: every OnDisable first, then every OnDestroy.
        internal static void DestroyRoots(Func<GameObject, bool> which)
        {
            GameObject[] roots = s_Objects.Where(g => g && g.transform.parent == null && which(g)).ToArray();
            foreach (GameObject g in roots) if (g.activeInHierarchy) { g.m_ActiveSelf = false; Deactivate(g); }
            foreach (GameObject g in roots) DestroyNow(g);
        }

        static void DestroyTree(GameObject g)
        {
            if (g.m_Destroyed) return;
            foreach (Component c in g.m_Components.ToArray()) if (c.m_Awoken && !c.m_Destroyed) c.OnEngineDestroy();
            foreach (Transform ch in g.transform.m_Children.ToArray()) DestroyTree(ch.gameObject);
            g.m_Destroyed = true;
            foreach (Component c in g.m_Components) c.m_Destroyed = true;
            Refs.Remove(s_Objects, g);
            Refs.Remove(s_Assets, g);
        }

        /// <summary>
        /// Start, Update and LateUpdate are sent here, but FixedUpdate never is. Unity sends
        /// FixedUpdate on its fixed physics step.
        /// </summary>
        public static void Step()
        {
            s_InFrame = true;
            try
            {
                Time.Advance(FixedStep);
                Input.NextFrame();
                SceneManagement.SceneManager.RunPending();
                RunStarts();
                foreach (MonoBehaviour m in Running()) if (m.m_Started && m.m_EnableCalled) Messages.Send(m, "Update", null);
                RunInvokes();
                RunCoroutines(false);
                foreach (Component c in AllComponents().ToArray()) if (c && c.gameObject.activeInHierarchy) c.OnEngineFrame();
                foreach (MonoBehaviour m in Running()) if (m.m_Started && m.m_EnableCalled) Messages.Send(m, "LateUpdate", null);
                RunCoroutines(true);
                RunDestroys();
            }
            finally { s_InFrame = false; }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                MonoBehaviour[] list = Running().Where(m => !m.m_Started).ToArray();
                if (list.Length == 0) return;
                foreach (MonoBehaviour m in list)
                    if (m && m.m_EnableCalled && !m.m_Started) { m.m_Started = true; Messages.Send(m, "Start", null); }
            }
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke i in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(i) || i.m_Due > Time.time) continue;
                if (!i.m_Target) { s_Invokes.Remove(i); continue; }
                s_Invokes.Remove(i);
                if (!Messages.Send(i.m_Target, i.m_Method, null))
                    Debug.LogError("Trying to Invoke method: " + i.m_Target.GetType().Name + "." + i.m_Method + " couldn't be called.");
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour m in AllComponents().OfType<MonoBehaviour>().ToArray())
                foreach (Coroutine c in m.m_Coroutines.ToArray())
                    if (!c.m_Done && m && (endOfFrame || c.m_Frame != Time.frameCount) && c.Ready(endOfFrame)) c.Advance();
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = s_DestroyQueue.Where(d => d.Item2 <= Time.time).ToArray();
                if (due.Length == 0) return;
                foreach (var d in due) { s_DestroyQueue.Remove(d); DestroyNow(d.Item1); }
            }
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour m in AllComponents().OfType<MonoBehaviour>().ToArray())
                if (m && m.m_Awoken && m.gameObject.activeInHierarchy) Messages.Send(m, "OnApplicationPause", paused);
        }

        public static void Reset()
        {
            DestroyRoots(g => true);
            foreach (GameObject g in s_Assets.Concat(s_Objects).ToArray()) { g.m_Destroyed = true; foreach (Component c in g.m_Components) c.m_Destroyed = true; }
            s_Objects.Clear(); s_Assets.Clear(); s_DestroyQueue.Clear(); s_Invokes.Clear();
            s_Deferring = s_BuildingAsset = s_InFrame = false;
            Time.Clear(); Input.Clear(); Resources.Clear(); SceneManagement.SceneManager.Clear(); PlayerPrefs.Clear();
            AndroidDevice.Clear(); Application.Clear(); Screen.Clear(); AudioListener.Clear(); QualitySettings.Clear(); Shader.Clear();
            Random.InitState(0);
            Debug.Lines.Clear();
        }
    }

    // Calls a script's methods by name, as Unity does for its messages.
    internal static class Messages
    {
        static Dictionary<Tuple<Type, string>, MethodInfo> s_Cache = new Dictionary<Tuple<Type, string>, MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            if (s_Cache.TryGetValue(key, out MethodInfo mi)) return mi;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && mi == null; t = t.BaseType)
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return s_Cache[key] = mi;
        }

        internal static object Invoke(MonoBehaviour target, string name, object value)
        {
            MethodInfo mi = Find(target.GetType(), name);
            if (mi == null) return null;
            ParameterInfo[] ps = mi.GetParameters();
            object[] args = ps.Length == 0 ? new object[0] : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            return mi.Invoke(target, args);
        }

        internal static bool Send(MonoBehaviour target, string name, object value)
        {
            if (Find(target.GetType(), name) == null) return false;
            try { Invoke(target, name, value); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
            return true;
        }
    }

    // Instantiate: copies a GameObject tree with its components and their serialized fields, as Unity's serializer would.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Tuple<Vector3, Quaternion> pr)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                Object o = (Object)New(original.GetType());
                CopyFields(original, o, map, 0);
                o.name = original.name + "(Clone)";
                return o;
            }
            GameObject src = original is Component oc ? oc.gameObject : (GameObject)original;
            bool was = Engine.s_Deferring;
            Engine.s_Deferring = true;
            GameObject copy;
            try
            {
                copy = CopyTree(src, map);
                foreach (var kv in map.ToArray()) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, 0);
                copy.name = src.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, worldStays);
                if (pr != null) { copy.transform.position = pr.Item1; copy.transform.rotation = pr.Item2; }
            }
            finally { Engine.s_Deferring = was; }
            Engine.Activate(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            Transform st = src.transform;
            GameObject g = new GameObject(src.name, st is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            g.tag = src.tag; g.layer = src.layer; g.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = g;
            Transform t = g.transform;
            map[st] = t;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform) CopyFields(st, t, map, 0);
            foreach (Component c in src.m_Components.Skip(1))
            {
                Component n = (Component)New(c.GetType());
                n.m_GameObject = g;
                g.m_Components.Add(n);
                map[c] = n;
            }
            foreach (Transform ch in st.m_Children)
            {
                Transform ct = CopyTree(ch.gameObject, map).transform;
                ct.m_Parent = t;
                t.m_Children.Add(ct);
            }
            return g;
        }

        static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType))
                        list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsAbstract || t.IsInterface || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, depth + 1));
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 10 || (t.IsValueType && t.Namespace == "UnityEngine")) return v;
            if (v is Events.UnityEventBase ev)
            {
                Events.UnityEventBase ne = (Events.UnityEventBase)New(t);
                foreach (Delegate d in ev.m_Persistent)
                    ne.m_Persistent.Add(d.Target is Object to && map.TryGetValue(to, out object nt) ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d);
                return ne;
            }
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth), i);
                return n;
            }
            if (v is IList l && t.IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in l) n.Add(Copy(e, map, depth));
                return n;
            }
            object r = t.IsValueType ? Activator.CreateInstance(t) : New(t);
            if (t.IsValueType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(r, f.GetValue(v));
            CopyFields(v, r, map, depth);
            return r;
        }

        // Unity's serializer never leaves a serialized string, array, list or plain serializable class null.
        internal static void Normalize(object obj, int depth)
        {
            if (obj == null || depth > 7) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(t);
                    else continue;
                    f.SetValue(obj, v);
                }
                if (v is IEnumerable e && !(v is string)) { foreach (object x in e) if (x != null && !(x is Object) && !x.GetType().IsValueType && !(x is string)) Normalize(x, depth + 1); }
                else if (!(v is string)) Normalize(v, depth + 1);
            }
        }
    }
}
