// Stand-in for the Unity engine (not Unity): its object model, GameObject, Component, Transform and
// behaviours, with only the members that the BigOS scripts, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Models Unity objects in memory: each GameObject adds itself to Engine.objects and keeps its
    /// Transform in its component list, and activation, parenting and AddComponent go through
    /// Engine.Refresh so lifecycle messages follow.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => (bool)a ? (bool)b && ReferenceEquals(a, b) : !(bool)b;

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Copy(original, parent);

        /// <summary>
        /// Unity defers destruction until after the current Update loop and calls OnDestroy; here
        /// the object goes at once and no OnDestroy is called.
        /// </summary>
        public static void Destroy(GameObject obj) => Engine.Destroy(obj);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            Engine.objects.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>(false).FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Refresh(Tree());
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = (T)Attach(new T());
            Engine.Refresh(new[] { this });
            return component;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>Finds an active object by name, or by a "Parent/Child" path ending at it.</summary>
        public static GameObject Find(string name)
        {
            var path = name.Trim('/').Split('/');
            return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && Matches(g.transform, path, path.Length - 1));
        }

        static bool Matches(Transform t, string[] path, int i) =>
            t.gameObject.name == path[i] && (i == 0 || t.parent != null && Matches(t.parent, path, i - 1));

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
            {
                // Adding a RectTransform replaces the plain Transform, as in Unity.
                if (transform != null)
                {
                    t.TakePlaceOf(transform);
                    components[components.IndexOf(transform)] = t;
                }
                else components.Add(t);
                transform = t;
            }
            else components.Add(component);
            Engine.SerializerDefaults(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent { get; private set; }

        // No world space is kept: the position is the local one.
        public Vector3 position { get => localPosition; set => localPosition = value; }

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Unity's SetParent keeps the world position by default; here localPosition is left
        /// unchanged under the new parent.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            Engine.Refresh(gameObject.Tree());
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal void TakePlaceOf(Transform old)
        {
            parent = old.parent;
            if (parent != null) parent.children[parent.children.IndexOf(old)] = this;
            children = old.children;
            children.ForEach(c => c.parent = this);
            localPosition = old.localPosition;
            localScale = old.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition { get => localPosition; set => localPosition = value; }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, isOn, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.timeSinceLevelLoad + time));
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float until;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame
    {
    }
}
