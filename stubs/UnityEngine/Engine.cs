// Stand-in for the game engine (UnityEngine): the engine's own bookkeeping behind the object model.
// It keeps the live objects, sends the script messages (Awake, OnEnable, OnDisable, OnDestroy...),
// found by name whatever their access and with or without their parameter, runs coroutines,
// destroys objects at the end of the frame and copies object trees for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly HashSet<Component> awoken = new HashSet<Component>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> messageCache = new Dictionary<(Type, string), MethodInfo[]>();
        static List<Component> building;

        internal static void Register(GameObject go) { gameObjects.Add(go); }
        internal static List<GameObject> AllGameObjects() { return gameObjects.Where(go => !go.destroyed).ToList(); }

        internal static Type FindType(string className)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t;
                try { t = a.GetTypes().FirstOrDefault(x => (x.Name == className || x.FullName == className) && typeof(Component).IsAssignableFrom(x)); }
                catch (ReflectionTypeLoadException) { continue; }
                if (t != null) return t;
            }
            return null;
        }

        /// <summary>Objects made inside a build get their Awake and OnEnable when it ends, after their fields are set
        /// (as a scene's objects are loaded with their inspector values before they wake).</summary>
        public static void Build(Action build)
        {
            List<Component> outer = building;
            building = new List<Component>();
            try { build(); }
            finally
            {
                List<Component> made = building;
                building = outer;
                foreach (Component c in made) if (outer != null) outer.Add(c); else Wake(c);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (building != null) building.Add(c); else Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (awoken.Add(c)) Send(c, "Awake");
            if (c is Behaviour && ((Behaviour)c).enabled && !c.destroyed) Send(c, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            List<Component> list = new List<Component>();
            Subtree(go.transform, list);
            foreach (Component c in list)
            {
                if (nowActive) { if (building == null || !building.Contains(c)) Wake(c); }
                else if (awoken.Contains(c))
                {
                    if (c is Behaviour && ((Behaviour)c).enabled) Send(c, "OnDisable");
                    if (c is MonoBehaviour) ((MonoBehaviour)c).coroutines.ForEach(co => co.done = true);
                }
            }
        }

        /// <summary>The components of the objects under t whose activity follows t's (children that are inactive themselves are left out).</summary>
        static void Subtree(Transform t, List<Component> list)
        {
            list.AddRange(t.gameObject.components);
            foreach (Transform child in t) if (child.gameObject.activeSelf) Subtree(child, list);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!awoken.Contains(b) || !b.gameObject.activeInHierarchy) return;
            Send(b, b.enabled ? "OnEnable" : "OnDisable");
        }

        internal static bool IsAwake(Component c) { return awoken.Contains(c); }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null)) destroyQueue.Add((obj, Time.time + delay));
        }

        /// <summary>Destroys what is due: at the end of each frame.</summary>
        internal static void DestroyDue()
        {
            List<Object> due = destroyQueue.Where(d => d.time <= Time.time).Select(d => d.obj).ToList();
            destroyQueue.RemoveAll(d => d.time <= Time.time);
            foreach (Object o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                gameObjects.Remove(go);
            }
            else if (obj is Transform) DestroyNow(((Transform)obj).gameObject);
            else if (obj is Component)
            {
                Component c = (Component)obj;
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (awoken.Remove(c))
            {
                if (active && c is Behaviour && ((Behaviour)c).enabled) Send(c, "OnDisable");
                Send(c, "OnDestroy");
            }
            if (c is MonoBehaviour) { ((MonoBehaviour)c).coroutines.ForEach(co => co.done = true); started.Remove((MonoBehaviour)c); }
            c.destroyed = true;
        }

        // ---- messages ----

        static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (messageCache.TryGetValue((type, name), out found)) return found;
            found = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo[] here = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).ToArray();
                if (here.Length > 0) { found = here; break; }
            }
            messageCache[(type, name)] = found;
            return found;
        }

        internal static bool Has(Component c, string name) { return Methods(c.GetType(), name).Length > 0; }

        /// <summary>Calls the message method of this name, with the arguments when it takes them, else without;
        /// an exception in it is logged, as the engine does, and the frame goes on.</summary>
        internal static object Call(Component target, string name, params object[] args)
        {
            MethodInfo[] methods = Methods(target.GetType(), name);
            MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == args.Length)
                        ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Send(Component target, string name, params object[] args)
        {
            object result = Call(target, name, args);
            // Any message whose method returns IEnumerator is started as a coroutine here, Awake
            // and OnEnable included, while Unity runs only some messages, such as Start, as
            // coroutines and logs an error for an Awake that is one.
            if (result is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)result, null);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine(routine, methodName);
            if (routine == null) { co.done = true; return co; }
            owner.coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs the coroutine until it waits; what it waits for is kept on it.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator) { co.stack.Push((IEnumerator)current); continue; }
                co.waitingFor = current;
                co.resumeAt = current is WaitForSeconds ? Time.time + ((WaitForSeconds)current).seconds : 0;
                return;
            }
        }

        /// <summary>Resumes every coroutine whose wait is over: once a frame, after Update.</summary>
        internal static void ResumeCoroutines(IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour mb in behaviours)
            {
                foreach (Coroutine co in mb.coroutines.ToArray())
                {
                    if (co.done) continue;
                    // A yielded null, or any value other than these three waits, resumes at the
                    // next pass after Update, and that includes WaitForEndOfFrame, which Unity
                    // resumes at the end of the same frame instead.
                    if (co.waitingFor is WaitForSeconds && Time.time < co.resumeAt) continue;
                    if (co.waitingFor is Coroutine && !((Coroutine)co.waitingFor).done) continue;
                    if (co.waitingFor is WWW && !((WWW)co.waitingFor).isDone) continue;
                    Advance(co);
                }
                mb.coroutines.RemoveAll(co => co.done);
            }
        }

        // ---- Instantiate ----

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = CopyTree(original, map);
                copy.name = original.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
                if (parent != null) copy.transform.parent = parent;
            });
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(original.name);
            go.tag = original.tag;
            go.layer = original.layer;
            go.SetActive(original.activeSelf);
            Transform t = go.transform, o = original.transform;
            t.localPosition = o.localPosition; t.localRotation = o.localRotation; t.localScale = o.localScale;
            map[original] = go;
            map[o] = t;
            foreach (Component c in original.components)
                if (!(c is Transform) && !c.destroyed) map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in o) CopyTree(child.gameObject, map).transform.parent = t;
            return go;
        }

        /// <summary>The engine's own components copy all their state; scripts copy their public fields.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields of scripts are skipped even when marked SerializeField, and
                    // public ones are copied even when marked NonSerialized, while Unity's
                    // Instantiate copies through serialization and so does the reverse.
                    if (f.IsInitOnly || !(engineType || f.IsPublic)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            if (value is Array)
            {
                Array copy = (Array)((Array)value).Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) copy.Add(Remap(item, map));
                return copy;
            }
            // Other reference values, such as an instance of a serializable class, are passed on
            // as they are, so the copy shares them with the original, while Unity's Instantiate
            // gives the copy its own.
            return value;
        }
    }
}
