// Stand-in for the Unity engine: objects, game objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
    public class Object {
        string objectName = string.Empty;
        internal bool destroyed;
        internal bool destroying;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b) {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object exists) { return exists != null; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal Object CloneAsset() { return (Object)MemberwiseClone(); }

        public static Object Instantiate(Object original) { return Host.Instantiate(original, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Instantiate(original, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        /// <summary>The components of that type on active objects in the scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object {
            return Host.objects.Where(go => go.inScene && go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().Where(c => !c.destroyed).ToArray();
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) { Host.Destroy(obj, false); }
        public static void DestroyImmediate(Object obj) { Host.Destroy(obj, true); }
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool prefab;
        internal bool keepOnLoad;

        /// <summary>
        /// Any string is accepted as a tag here. Unity throws when a tag that is not defined in the
        /// project is assigned, and CompareTag with such a tag logs an error there, while in this
        /// stub it just returns false.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool inScene { get { return !destroyed && !transform.root.gameObject.prefab; } }

        /// <summary>Activating wakes the components that have not woken yet.</summary>
        public void SetActive(bool value) {
            active = value;
            if (value) Host.WakeTree(this);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is UI.Graphic && !(transform is RectTransform)) transform = transform.ToRect();
            Serializer.FillDefaults(c, 0);
            if (activeInHierarchy && inScene) Host.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        /// <summary>
        /// Searches this object and then each child depth first, whether or not the child is
        /// active. Unity's GetComponentInChildren, without includeInactive, returns only components
        /// found on active game objects.
        /// </summary>
        public T GetComponentInChildren<T>() {
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children) {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>Calls the named method on every component of this object.</summary>
        public void SendMessage(string methodName) {
            bool received = false;
            foreach (Component c in components.ToArray()) {
                if (Host.Call(c, methodName)) received = true;
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        internal bool awake;
        internal bool started;

        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
    }

    /// <summary>Position and rotation are world values; children follow their parent.</summary>
    public class Transform : Component, IEnumerable {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        public Vector3 position {
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set {
                if (parentTransform == null) { localPosition = value; return; }
                Vector3 local = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                Vector3 s = parentTransform.lossyScale;
                localPosition = new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
            }
        }

        public Quaternion rotation {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform newParent) {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        /// <summary>UI components need a RectTransform: the engine swaps it in, keeping the pose and hierarchy.</summary>
        internal RectTransform ToRect() {
            RectTransform rect = new RectTransform { localPosition = localPosition, localRotation = localRotation, localScale = localScale };
            rect.gameObject = gameObject;
            rect.parentTransform = parentTransform;
            rect.children = children;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = rect;
            foreach (Transform child in children) child.parentTransform = rect;
            gameObject.components[gameObject.components.IndexOf(this)] = rect;
            return rect;
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class MonoBehaviour : Behaviour {
        public static void print(object message) { Debug.Log(message); }

        /// <summary>Runs to the first yield at once.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

        /// <summary>Runs the named method: as a coroutine when it returns IEnumerator, as a plain call otherwise.</summary>
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value) {
            System.Reflection.MethodInfo method = Host.Find(GetType(), methodName, value == null ? 0 : 1);
            object result = Host.Run(this, method, value == null ? null : new object[] { value });
            IEnumerator routine = result as IEnumerator;
            return routine == null ? null : Host.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(string methodName) { Host.coroutines.RemoveAll(c => c.owner == this && c.name == methodName); }
        public void StopAllCoroutines() { Host.coroutines.RemoveAll(c => c.owner == this); }

        /// <summary>Calls the named method after that much game time.</summary>
        public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Invocation { owner = this, name = methodName, due = Time.time + time }); }
        public void CancelInvoke() { Host.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.owner == this && i.name == methodName); }
    }

    public class StateMachineBehaviour : Object {
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal int frame;
        internal int pass;
        internal float resumeAt;
    }
    public sealed class WaitForSeconds : YieldInstruction {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The tooltip text is dropped. Unity's TooltipAttribute keeps it in its tooltip field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    /// <summary>
    /// The limits are dropped. Unity's RangeAttribute keeps them in its min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
