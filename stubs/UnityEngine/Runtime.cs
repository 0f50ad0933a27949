// Stand-in of the Unity engine's player loop: the scene's objects, messages, coroutines, destruction and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Runtime
    {
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Exception> errors = new List<Exception>();
        internal static string pendingLoad;
        internal static readonly List<string> pendingAdditive = new List<string>();

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go))
                roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        /// <summary>Every object of the scene, active or not, in hierarchy order.</summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var root in roots.ToArray())
                foreach (var go in Tree(root))
                    yield return go;
        }

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var d in Tree(child.gameObject))
                    yield return d;
        }

        internal static IEnumerable<MonoBehaviour> ActiveBehaviours()
        {
            return SceneObjects().Where(g => g.activeInHierarchy && !g.destroyed)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()).ToList();
        }

        // Messages

        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m))
                return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            }
            methods[(type, name)] = m;
            return m;
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            if (!(c is MonoBehaviour mb) || c.destroyed)
                return;
            var m = FindMethod(c.GetType(), name, args.Length);
            if (m == null)
                return;
            try
            {
                var result = m.Invoke(c, args);
                if (result is IEnumerator routine)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
            }
        }

        internal static void Fail(Exception e)
        {
            errors.Add(e);
            Debug.LogError(e.ToString());
        }

        internal static void SendToObject(GameObject go, string name)
        {
            foreach (var c in go.components.ToArray())
                Send(c, name);
        }

        /// <summary>Awake once, then OnEnable, for a component whose object has become active.</summary>
        internal static void Activate(Component c)
        {
            if (c.destroyed || c.go.destroyed)
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && c.go.activeInHierarchy)
                Send(c, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (var g in Subtree(go))
            {
                foreach (var c in g.components.ToArray())
                {
                    if (nowActive)
                        Activate(c);
                    else if (c.awoken && c is Behaviour b && b.enabled)
                        Send(c, "OnDisable");
                }
            }
        }

        /// <summary>The object and the descendants whose own active flag is set.</summary>
        private static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject._activeSelf)
                    foreach (var d in Subtree(child.gameObject))
                        yield return d;
        }

        // Coroutines

        internal static void StartCoroutine(Coroutine co)
        {
            Step(co);
            if (!co.done)
                coroutines.Add(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner))
                co.done = true;
        }

        private static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Fail(e);
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                // A yield of anything but an IEnumerator, WaitForSeconds or Coroutine resumes on
                // the next frame here, so WaitForEndOfFrame and WaitForFixedUpdate wait one frame,
                // while Unity resumes the first later in the same frame and the second after the
                // next FixedUpdate.
                if (current is WaitForSeconds wait)
                    co.waitingFor = Time.time + wait.seconds;
                else if (current is Coroutine other)
                    co.waitingFor = other;
                else
                    co.waitingFor = Time.frameCount + 1;
                return;
            }
            co.done = true;
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.waitingFor)
            {
                case float until:
                    return Time.time >= until;
                case int frame:
                    return Time.frameCount >= frame;
                case Coroutine other:
                    return other.done;
                default:
                    return true;
            }
        }

        private static void ResumeCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done)
                    continue;
                if (co.owner.destroyed || co.owner.go.destroyed || !co.owner.go.activeInHierarchy)
                    co.done = true;
                else if (Ready(co))
                    Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // Frames

        internal static void RunFrame()
        {
            // A frame here sends no FixedUpdate and runs no physics step, both of which Unity runs
            // before the mouse messages and Update.
            foreach (var b in ActiveBehaviours().Where(b => b.enabled && b.awoken && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            Input.DeliverMouse();
            foreach (var b in ActiveBehaviours().Where(b => b.started))
                if (b.enabled && !b.destroyed && b.go.activeInHierarchy)
                    Send(b, "Update");
            ResumeCoroutines();
            foreach (var b in ActiveBehaviours().Where(b => b.started))
                if (b.enabled && !b.destroyed && b.go.activeInHierarchy)
                    Send(b, "LateUpdate");
            ProcessDestroyQueue();
            ProcessSceneLoads();
        }

        // Destruction

        internal static void ScheduleDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        private static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                var items = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var obj in items)
                    DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
                return;
            // A Transform given here is left in place without any message, while Unity refuses to
            // destroy a Transform and logs an error saying to destroy the GameObject instead.
            if (obj is GameObject go)
            {
                foreach (var g in Tree(go).Reverse().ToArray())
                {
                    foreach (var c in g.components.ToArray())
                        DestroyComponent(c);
                    g.destroyed = true;
                }
                if (go.transform._parent != null)
                    go.transform._parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
            else if (!(obj is Component))
                obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.go.inScene && c.awoken)
            {
                if (c is Behaviour b && b.enabled && c.go.activeInHierarchy)
                    Send(c, "OnDisable");
                Send(c, "OnDestroy");
            }
            c.destroyed = true;
        }

        // Scene loads

        private static void ProcessSceneLoads()
        {
            if (pendingLoad != null)
            {
                var name = pendingLoad;
                pendingLoad = null;
                foreach (var root in roots.Where(r => !r.keepOnLoad).ToArray())
                    DestroyNow(root);
                Application.loadedLevelName = name;
                EngineHost.SceneLoaded(name, false);
            }
            foreach (var name in pendingAdditive.ToArray())
            {
                pendingAdditive.Remove(name);
                EngineHost.SceneLoaded(name, true);
            }
        }

        /// <summary>Destroys every object and drops pending work: a fresh start for the host.</summary>
        internal static void Reset()
        {
            foreach (var root in roots.ToArray())
                DestroyNow(root);
            roots.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            errors.Clear();
            pendingLoad = null;
            pendingAdditive.Clear();
        }

        // Copies

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return original.CloneAsset();
            var map = new Dictionary<object, object>();
            var copy = CloneTree(source, null, map);
            foreach (var c in map.Values.OfType<Component>())
                Remap(c, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            copy.transform.localScale = source.transform.lossyScale;
            foreach (var g in Tree(copy))
                g.inScene = true;
            AddRoot(copy);
            if (copy.activeInHierarchy)
                ActiveChanged(copy, true);
            return original is Component comp ? (Object)map[comp] : copy;
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(src.name, false);
            copy.layer = src.layer;
            copy.tag = src.tag;
            copy._activeSelf = src._activeSelf;
            var t = copy.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            if (parent != null)
            {
                t._parent = parent;
                parent.children.Add(t);
            }
            map[src] = copy;
            map[src.transform] = t;
            foreach (var c in src.components.Skip(1))
            {
                var nc = CloneComponent(c);
                nc.go = copy;
                copy.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
                CloneTree(child.gameObject, t, map);
            return copy;
        }

        private static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Runtime).Assembly;
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    yield return f;
        }

        /// <summary>
        /// Engine parts copy all their state; a game script copies what the engine would serialize
        /// (public fields and those marked SerializeField) and starts the rest afresh.
        /// </summary>
        private static Component CloneComponent(Component c)
        {
            var type = c.GetType();
            var nc = Component.Construct(type);
            foreach (var f in Fields(type))
            {
                if (f.IsInitOnly && f.FieldType.IsGenericType)
                    continue;
                // Values are copied by reference, so a public List field ends up shared by the
                // original and the clone, and an array is replaced by a new one only when Remap
                // finds a copied object in it; Unity gives the clone its own lists and arrays.
                // Public fields marked NonSerialized, and fields such as a public Dictionary, are
                // copied here too, while Unity leaves them as the new instance built them.
                if (IsEngineType(f.DeclaringType) || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    f.SetValue(nc, f.GetValue(c));
            }
            nc.awoken = nc.started = nc.destroyed = false;
            return nc;
        }

        private static void Remap(Component c, Dictionary<object, object> map)
        {
            foreach (var f in Fields(c.GetType()))
            {
                var value = f.GetValue(c);
                if (value is Object o && map.TryGetValue(o, out var mapped) && f.Name != "go")
                    f.SetValue(c, mapped);
                else if (value is Object[] arr && arr.Any(x => x != null && map.ContainsKey(x)))
                {
                    var copy = (Object[])arr.Clone();
                    for (int i = 0; i < copy.Length; i++)
                        if (copy[i] != null && map.TryGetValue(copy[i], out var m))
                            copy[i] = (Object)m;
                    f.SetValue(c, copy);
                }
            }
        }
    }
}
