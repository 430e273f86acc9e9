// Stand-in for the Unity engine: objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // Like Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = Engine.Copy(source);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Returns the copied GameObject even when a component was passed in; Unity returns the
            // matching component on the copy instead.
            return copy;
        }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            // A child object here marks its whole root to survive loads; Unity applies
            // DontDestroyOnLoad only to root objects and just warns for a child.
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        /// <summary>Active objects only, as an array of exactly that type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;
        bool active = true;
        Transform ownTransform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.gameObject = this;
            components.Add(ownTransform);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return ownTransform; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                Engine.ActiveChanged(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            // UI components live on objects whose transform is a RectTransform.
            if (type.Namespace == "UnityEngine.UI" || type == typeof(CanvasGroup))
            {
                MakeRectTransform();
            }
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        internal void MakeRectTransform()
        {
            if (ownTransform is RectTransform)
            {
                return;
            }
            RectTransform rt = new RectTransform();
            rt.gameObject = this;
            ownTransform.MoveTo(rt);
            components[0] = rt;
            ownTransform = rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        /// <summary>Turning it off calls OnDisable, turning it on calls OnEnable.</summary>
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled)
                {
                    return;
                }
                isEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && gameObject.activeInHierarchy && mb.awoken && !destroyed)
                {
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            return Engine.StartRoutine(this, (IEnumerator)m.Invoke(this, new object[] { value }), methodName);
        }

        /// <summary>Stops only the coroutines started by this name.</summary>
        public void StopCoroutine(string methodName) { Engine.StopRoutines(this, methodName); }
    }

    public class Transform : Component
    {
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        internal List<Transform> Children { get { return children; } }

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                // Only world position and rotation are restored: localScale stays as it was,
                // whereas Unity's parent setter also changes localScale to keep the world scale.
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPos + localRot * Vector3.Scale(localScale, p);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRot) * (inParent - localPos);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, localScale.z == 0 ? 0 : v.z / localScale.z);
        }

        public void Rotate(Vector3 eulers)
        {
            localRot = localRot * Quaternion.Euler(eulers);
        }

        internal void MoveTo(Transform other)
        {
            other.localPos = localPos;
            other.localRot = localRot;
            other.localScale = localScale;
            other.parentTransform = parentTransform;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(this)] = other;
            }
            foreach (Transform child in children)
            {
                child.parentTransform = other;
                other.children.Add(child);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            // Reads and writes the x and y of localPosition, keeping z; Unity measures
            // anchoredPosition from the anchors, which this stub does not have.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
