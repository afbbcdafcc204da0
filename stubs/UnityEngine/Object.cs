// Stand-in for the Unity engine (Unity can't be had here): objects, components and transforms,
// with only the members that the game's scripts and the example call. Host.cs runs the frames.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // Copies a prefab with its children and components; references inside it point at the copy.
        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied here. Unity also takes a component, copies its
            // object and returns the copied component.
            GameObject source = (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneTree(map);
            foreach (Object made in map.Values)
            {
                if (made is Component && !(made is Transform))
                    Remap(made, map);
            }
            copy.name = source.name + "(Clone)";
            copy.SetActive(source.activeSelf);
            return copy;
        }

        static void Remap(Object target, Dictionary<Object, Object> map)
        {
            for (System.Type type = target.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(target);
                    if (value is Object single && map.TryGetValue(single, out Object mapped))
                        field.SetValue(target, mapped);
                    else if (value is Object[] array)
                    {
                        Object[] copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy[i] != null && map.TryGetValue(copy[i], out Object item))
                                copy[i] = item;
                        field.SetValue(target, copy);
                    }
                }
            }
        }

        public static void Destroy(Object obj)
        {
            // Destroying a component takes its whole GameObject here, unlike Unity, which removes
            // just that component. It also happens at once, with no OnDisable or OnDestroy, where
            // Unity waits for the end of the frame.
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            go.Detach();
            go.active = false;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, while Unity gives one only to UI objects.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Host.roots.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!active) return false;
                return transform.parent != null ? transform.parent.gameObject.activeInHierarchy : Host.roots.Contains(this);
            }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            // Turning an object off calls nothing, unlike Unity, which calls OnDisable on its
            // scripts.
            active = value;
            if (!was && activeInHierarchy) Activated();
        }

        // Awake (once) and OnEnable for its components, then for its active children.
        internal void Activated()
        {
            foreach (Component c in components.ToArray())
                c.OnActivated();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.active) child.gameObject.Activated();
        }

        internal void Detach()
        {
            if (transform.parent != null) transform.parent.children.Remove(transform);
            else Host.roots.Remove(this);
            transform.parentTransform = null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) c.OnActivated();
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return null;
        }

        // Calls the method on every script of an active object, as Unity's SendMessage.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour script && script.Call(methodName, value)) received = true;
            if (!received) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.ActiveObjects())
                if (go.name == name) return go;
            return null;
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name) { tag = tag, active = false };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                Component k = c.Copy();
                k.gameObject = copy;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in transform.children)
            {
                GameObject part = child.gameObject.CloneTree(map);
                part.transform.SetParent(copy.transform);
                part.active = child.gameObject.active;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() where T : class
        {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                if (!child.gameObject.activeSelf) continue;
                found = child.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Every field is copied, private ones too, where Unity's Instantiate copies only
        /// serialized fields.
        /// </summary>
        internal Component Copy() { return (Component)MemberwiseClone(); }

        internal virtual void OnActivated() { }
    }

    public class MonoBehaviour : Component
    {
        static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        bool awoken;
        internal bool started;

        internal override void OnActivated()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

        // Runs the script's method of that name, if it has one; a script's exception goes to the caller.
        internal bool Call(string methodName, object arg = null)
        {
            System.Type type = GetType();
            if (!methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, methodName)] = method;
            }
            if (method == null) return false;
            ParameterInfo[] ps = method.GetParameters();
            object[] args = new object[ps.Length];
            if (ps.Length > 0)
            {
                System.Type wanted = ps[0].ParameterType;
                if (arg == null) args[0] = ps[0].HasDefaultValue ? ps[0].DefaultValue : null;
                else args[0] = wanted.IsInstanceOfType(arg) ? arg : System.Convert.ChangeType(arg, wanted);
            }
            try
            {
                method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentTransform; } }

        public Vector3 position { get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); } }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } }

        // Keeps the local position, rotation and scale.
        public void SetParent(Transform newParent)
        {
            // Unity's one-argument SetParent keeps the world position, rotation and scale instead.
            bool was = gameObject.activeInHierarchy;
            gameObject.Detach();
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else Host.roots.Add(gameObject);
            if (!was && gameObject.activeInHierarchy) gameObject.Activated();
        }

        public void Rotate(float x, float y, float z)
        {
            localRotation = localRotation * Quaternion.Euler(x, y, z);
        }

        public Transform FindChild(string childName)
        {
            foreach (Transform child in children)
                if (child.name == childName) return child;
            return null;
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 scaled = new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
            Vector3 local = localRotation * scaled + localPosition;
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        internal float WorldAngle { get { return localRotation.eulerAngles.z + (parentTransform == null ? 0f : parentTransform.WorldAngle); } }

        internal Vector3 WorldScale
        {
            get
            {
                if (parentTransform == null) return localScale;
                Vector3 up = parentTransform.WorldScale;
                return new Vector3(localScale.x * up.x, localScale.y * up.y, localScale.z * up.z);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
