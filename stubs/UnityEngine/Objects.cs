// Stand-in for the game engine's object model (not the real engine): Object with destroyed-equals-null,
// GameObject, Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public enum Space { World = 0, Self = 1 }

    public class Object
    {
        static int nextId;
        internal int instanceId = NewId();
        internal bool destroyed;
        string objectName = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;

        internal static int NewId() => System.Threading.Interlocked.Increment(ref nextId);

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other is null && this == null;
        public override int GetHashCode() => instanceId;

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        /// <summary>Destroyed at the end of the current frame (or after t seconds of game time).</summary>
        public static void Destroy(Object obj) => Engine.DestroyLater(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.DestroyLater(obj, t);
        public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);

        public static Object Instantiate(Object original) => Cloning.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloning.Instantiate(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Transform parent) => Cloning.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Cloning.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloning.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloning.Instantiate(original, parent, false, null, null);

        /// <summary>Active scene objects only, as the engine does.</summary>
        public static T FindObjectOfType<T>() where T : Object => Engine.FindComponents<T>(false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindComponents<T>(false).ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) => Engine.FindComponents<Object>(false).Where(type.IsInstanceOfType).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformField;
        internal bool activeSelfField = true;
        internal bool isAssetRoot;
        internal bool keepOnLoad;
        internal bool destroying;
        string tagField = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            transformField = (Transform)Engine.AddComponent(this, typeof(Transform));
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform => transformField;
        public GameObject gameObject => this;
        public int layer { get; set; }

        public string tag
        {
            get { return tagField; }
            // Any string is stored as the tag in this stub, and CompareTag and
            // FindGameObjectsWithTag accept it too; Unity reports an error for a tag that is not
            // defined in the project.
            set { tagField = value ?? "Untagged"; }
        }

        public bool CompareTag(string t) => tagField == t;

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformField; !(t is null); t = t.parentField)
                {
                    if (!t.gameObject.activeSelfField || t.gameObject.destroying) return false;
                }
                return true;
            }
        }

        /// <summary>True for a prefab made by EngineHost.Prefab and everything under it.</summary>
        internal bool IsAsset => transformField.root.gameObject.isAssetRoot;

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));
        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T t in GetComponentsInChildren<T>(includeInactive))
            {
                return t;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(transformField, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> into)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            into.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.children.ToArray())
            {
                Collect(child, includeInactive, into);
            }
        }

        public T GetComponentInParent<T>()
        {
            // The walk up the parents checks every object here, active or not, unlike Unity, whose
            // GetComponentInParent without an includeInactive argument skips components on
            // inactive objects.
            for (Transform t = transformField; !(t is null); t = t.parentField)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// These shortcuts return the GetComponent result in this stub; in current Unity the
        /// rigidbody, collider and renderer properties are obsolete and raise an error instead of
        /// giving the component.
        /// </summary>
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        /// <summary>Calls the method of that name (public or private) on every script of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Engine.Message(this, methodName, value, value != null);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.LiveSceneObjects().Where(g => g.tagField == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        [ThreadStatic] internal static GameObject constructingFor;
        internal GameObject go;
        internal bool awoken, onEnableCalled, started, fieldsFilled, deferred, dying;
        internal int fillDepth;

        public Component()
        {
            go = constructingFor;
            constructingFor = null;
        }

        internal override string GetName() => go is null ? base.GetName() : go.name;
        internal override void SetName(string value)
        {
            if (go is null) base.SetName(value); else go.name = value;
        }

        public GameObject gameObject => go;
        public Transform transform => go?.transformField;

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public bool CompareTag(string t) => go.CompareTag(t);

        public Rigidbody rigidbody => go.GetComponent<Rigidbody>();
        public Collider collider => go.GetComponent<Collider>();
        public Renderer renderer => go.GetComponent<Renderer>();

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb) Engine.Sync(mb);
            }
        }

    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

        /// <summary>Nothing is ever invoked here, so there is nothing to cancel.</summary>
        public void CancelInvoke() { }
    }

    /// <summary>Position, rotation and scale in a parent-child hierarchy; enumerating it gives the children.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(localPos, localRot, localScl);
                return parentField is null ? m : parentField.localToWorldMatrix * m;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Quaternion inv = Quaternion.Inverse(localRot);
                Matrix4x4 m = Matrix4x4.TRS(inv * -localPos, inv, Vector3.one);
                for (int i = 0; i < 3; i++)
                {
                    float s = Math.Abs(localScl[i]) < 1e-12f ? 0f : 1f / localScl[i];
                    for (int j = 0; j < 4; j++) m[i, j] *= s;
                }
                return parentField is null ? m : m * parentField.worldToLocalMatrix;
            }
        }

        public Vector3 position
        {
            get { return parentField is null ? localPos : parentField.localToWorldMatrix.MultiplyPoint3x4(localPos); }
            set { localPos = parentField is null ? value : parentField.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }

        public Quaternion rotation
        {
            get { return parentField is null ? localRot : parentField.rotation * localRot; }
            set { localRot = parentField is null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        /// <summary>
        /// The parents' scales are multiplied axis by axis here, ignoring any rotation between
        /// them, so a scaled parent rotated 90 degrees about y passes its x scale on to the child's
        /// x rather than its z; Unity derives lossyScale from the world matrix, which takes such
        /// rotations into account.
        /// </summary>
        public Vector3 lossyScale => parentField is null ? localScl : Vector3.Scale(parentField.lossyScale, localScl);

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRot = localRot * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentField)) return;
            for (Transform t = p; !(t is null); t = t.parentField)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make " + name + " a child of its own descendant");
                    return;
                }
            }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.Refresh(go);
        }

        static float Div(float a, float b) => Math.Abs(b) < 1e-12f ? a : a / b;

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!(t.parentField is null)) t = t.parentField;
                return t;
            }
        }

        /// <summary>A child by name, or a descendant by a path such as "A/B".</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (t is null) return null;
            }
            return t;
        }

        /// <summary>Enumerates a copy of the children, so the loop may destroy or move them.</summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
