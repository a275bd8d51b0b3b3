// Stand-in for the Unity engine (not Unity): the player loop (lifecycle, coroutines, Invoke, scene
// loading), Instantiate's copy with its serializer rules, and Host, the host program's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Runs a frame-by-frame imitation of Unity's player loop outside Unity. Host builds a
    /// registered scene and runs frames of fixed length. Engine finds lifecycle messages by
    /// reflection and calls them in DefaultExecutionOrder order. It steps coroutines and Invoke
    /// calls, and copies hierarchies for Instantiate through their serialized fields. Objects,
    /// coroutines and pending invokes live in shared static lists that Host.Load clears. While live
    /// is false, as during a scene build, Refresh sends no Awake or OnEnable.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static bool live;
        static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static List<MonoBehaviour> Ordered(IEnumerable<GameObject> from) => from.SelectMany(g => g.components).OfType<MonoBehaviour>()
            .OrderBy(b => b.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0).ToList();

        static void Call(object target, string name)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != null; type = type.BaseType)
                    method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = method;
            }
            try { method?.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        /// <summary>Awake (once) and OnEnable for behaviours that became active, OnDisable for those that did not stay.</summary>
        internal static void Refresh(IEnumerable<GameObject> from)
        {
            if (!live) return;
            foreach (var b in Ordered(from))
            {
                var on = !b.destroyed && b.gameObject.activeInHierarchy;
                if (on && !b.isOn)
                {
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                        if (!b.gameObject.activeInHierarchy) continue;
                    }
                    b.isOn = true;
                    Call(b, "OnEnable");
                }
                else if (!on && b.isOn) Disable(b);
            }
        }

        static void Disable(MonoBehaviour b)
        {
            b.isOn = false;
            Call(b, "OnDisable");
            coroutines.RemoveAll(c => c.owner == b);
        }

        internal static void Destroy(GameObject go)
        {
            var tree = go.Tree().ToList();
            Ordered(tree).Where(b => b.isOn).ToList().ForEach(Disable);
            go.transform.parent?.children.Remove(go.transform);
            foreach (var g in tree)
            {
                objects.Remove(g);
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            invokes.RemoveAll(i => i.target.destroyed);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // Unity logs an error when a coroutine is started on an inactive object; here null
            // comes back without any message.
            if (!owner.gameObject.activeInHierarchy) return null;
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            c.frame = frame;
            if (c.routine.Current is WaitForSeconds wait) c.until = Time.timeSinceLevelLoad + wait.seconds;
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (var c in coroutines.Where(due).ToList())
                if (coroutines.Contains(c)) Step(c);
        }

        /// <summary>Start (once), Update, coroutines waiting on null or an elapsed WaitForSeconds, due Invoke calls,
        /// LateUpdate, then WaitForEndOfFrame coroutines. A key pressed by the host is down for this frame.</summary>
        internal static void Frame()
        {
            frame++;
            Time.frames++;
            Input.down.UnionWith(Input.pressed);
            Input.pressed.Clear();
            var behaviours = Ordered(objects.ToList());
            foreach (var b in behaviours.Where(b => b.isOn && !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours.Where(b => b.isOn)) Call(b, "Update");
            Resume(c => c.routine.Current == null && c.frame < frame || c.routine.Current is WaitForSeconds && c.until <= Time.timeSinceLevelLoad);
            foreach (var invoke in invokes.Where(i => i.time <= Time.timeSinceLevelLoad).ToList())
            {
                invokes.Remove(invoke);
                Call(invoke.target, invoke.method);
            }
            foreach (var b in behaviours.Where(b => b.isOn)) Call(b, "LateUpdate");
            Resume(c => c.routine.Current is WaitForEndOfFrame);
            Input.down.Clear();
        }

        /// <summary>Instantiate: copies the hierarchy, then its serialized fields, pointing references inside it at the copies.</summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Shell(original, parent, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            Refresh(copy.Tree());
            return copy;
        }

        static GameObject Shell(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            map[original] = copy;
            foreach (var c in original.components)
                map[c] = c.GetType() == typeof(Transform) ? copy.transform : copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            var wasLive = live;
            live = false;
            copy.transform.SetParent(parent);
            live = wasLive;
            foreach (var child in original.transform.children) Shell(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Unlike Unity, a field marked NonSerialized is still copied here, as is a public field of
        /// a type that Unity's serializer skips.
        /// </summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly)
                        yield return field;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var field in SerializedFields(from.GetType())) field.SetValue(to, Clone(field.GetValue(from), map));
        }

        static object Clone(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string) return value;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            var type = value.GetType();
            // A delegate whose target lies in the copied hierarchy is rebound to that target's
            // copy, so UnityEvent listeners follow Instantiate here; Unity does not serialize
            // listeners added with AddListener, so its copies lose them.
            if (value is Delegate d)
                return d.Target != null && map.TryGetValue(d.Target, out var target) ? Delegate.CreateDelegate(type, target, d.Method) : d;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++) copy.SetValue(Clone(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(Clone(item, map));
                return copy;
            }
            if (type.IsClass && !(value is Object) && type.IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        /// <summary>Like Unity's serializer, gives null List, array and string fields an empty value.</summary>
        internal static void SerializerDefaults(Component component)
        {
            foreach (var field in SerializedFields(component.GetType()))
            {
                if (field.GetValue(component) != null) continue;
                if (field.FieldType == typeof(string)) field.SetValue(component, "");
                else if (field.FieldType.IsArray) field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
            }
        }
    }

    /// <summary>The host program's part, which Unity's player does: scenes, frames, keys, clicks and pointer events.</summary>
    public static class Host
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static bool QuitRequested { get; internal set; }

        public static void Register(string sceneName, Action build) => builders[sceneName] = build;

        /// <summary>Destroys the current scene, builds the named one, then wakes its active behaviours.</summary>
        public static void Load(string sceneName)
        {
            Engine.objects.Where(g => g.transform.parent == null).ToList().ForEach(Engine.Destroy);
            Engine.coroutines.Clear();
            Engine.invokes.Clear();
            Time.frames = 0;
            SceneManager.active = sceneName;
            QuitRequested = false;
            Engine.live = false;
            builders[sceneName]();
            Engine.live = true;
            Engine.Refresh(Engine.objects.ToList());
        }

        /// <summary>Runs frames for the given seconds, calling eachFrame before each; a requested scene loads after its frame.</summary>
        public static void Run(float seconds, Action eachFrame = null)
        {
            for (var i = 0; i < Math.Round(seconds / Time.deltaTime) && !QuitRequested; i++)
            {
                eachFrame?.Invoke();
                Engine.Frame();
                if (SceneManager.pending == null) continue;
                var scene = SceneManager.pending;
                SceneManager.pending = null;
                Load(scene);
            }
        }

        public static void Press(KeyCode key) => Input.pressed.Add(key);

        public static void MoveMouse(float x, float y) => Input.mousePosition = new Vector3(x, y);

        /// <summary>Invokes the onClick of the first active Button on the named object or below it.</summary>
        public static bool Click(string name)
        {
            var button = GameObject.Find(name)?.GetComponentsInChildren<Button>(false).FirstOrDefault();
            button?.onClick.Invoke();
            return button != null;
        }

        /// <summary>Hands a pointer event to the handlers of type T on the named object.</summary>
        public static bool Send<T>(string name, Action<T, PointerEventData> handle)
        {
            var target = GameObject.Find(name);
            foreach (var handler in target?.components.OfType<T>() ?? Enumerable.Empty<T>()) handle(handler, new PointerEventData());
            return target != null;
        }
    }
}
