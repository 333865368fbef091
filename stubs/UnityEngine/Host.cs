// Stand-in for the Unity engine: the player loop that runs a scene, its serializer, and the host's part
// (advance frames, clear the scene, keep an object as a prefab), which no script calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
    public static class Host {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        internal static string levelToLoad;
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int frame, pass;

        internal class Invocation {
            public MonoBehaviour owner;
            public string name;
            public float due;
        }

        /// <summary>Keeps the object out of the scene: it is not woken, updated or hit by rays; its copies are in the scene.</summary>
        public static GameObject Prefab(GameObject go) {
            go.prefab = true;
            return go;
        }

        /// <summary>Runs frames for that many seconds of real time.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f) {
            for (int i = (int)Math.Ceiling(seconds / deltaTime - 1e-3); i > 0; i--) Frame(deltaTime);
        }

        public static void Frame(float deltaTime = 1f / 60f) {
            frame++;
            // FixedUpdate runs exactly once per frame with the frame's deltaTime, whereas Unity
            // runs it zero or more times per frame at a fixed timestep.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.now += Time.deltaTime;
            Each("FixedUpdate");
            Resume(typeof(WaitForFixedUpdate));
            foreach (Component c in Live()) {
                if (c.started || !IsLive(c)) continue;
                c.started = true;
                Run(c, Find(c.GetType(), "Start", 0), null);
            }
            Each("Update");
            Resume(null);
            foreach (Invocation i in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList()) {
                if (!invokes.Remove(i) || i.owner.destroyed) continue;
                if (!Call(i.owner, i.name)) Debug.LogError("Trying to Invoke method: " + i.name + " couldn't be called.");
            }
            Each("LateUpdate");
            Each("OnGUI");
            Resume(typeof(WaitForEndOfFrame));
            while (doomed.Count > 0) {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(o);
            }
            foreach (AsyncOperation op in loading.Where(op => op.allowSceneActivation).ToList()) {
                loading.Remove(op);
                op.progress = 1f;
                levelToLoad = op.level;
            }
            // A load only destroys the parentless objects that are neither kept nor prefabs and
            // renames the level; no objects of the new level are created, unlike Unity, which
            // loads the scene's contents.
            if (levelToLoad != null) {
                foreach (GameObject go in objects.ToArray()) {
                    if (go.transform.parent == null && !go.keepOnLoad && !go.prefab) DestroyNow(go);
                }
                Application.loadedLevelName = levelToLoad;
                levelToLoad = null;
            }
        }

        /// <summary>Empties the scene, prefabs included, and resets time, prefs, input and the services.</summary>
        public static void Clear() {
            foreach (GameObject go in objects) {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            loading.Clear();
            doomed.Clear();
            levelToLoad = null;
            frame = 0;
            Time.now = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
            Input.touches = new Touch[0];
            Input.keys.Clear();
            Screen.height = 1920;
            Application.loadedLevelName = string.Empty;
            Application.openedURL = null;
            Social.Reset();
            Advertisements.Advertisement.Reset();
            Random.InitState(0);
        }

        static bool IsLive(Component c) {
            Behaviour b = c as Behaviour;
            return c.awake && !c.destroyed && c.gameObject.inScene && c.gameObject.activeInHierarchy && (b == null || b.enabled);
        }

        static List<Component> Live() {
            return objects.Where(go => go.inScene && go.activeInHierarchy).SelectMany(go => go.components).Where(IsLive).ToList();
        }

        static void Each(string message) {
            foreach (Component c in Live()) {
                if (c.started && IsLive(c)) Run(c, Find(c.GetType(), message, 0), null);
            }
        }

        /// <summary>A method of any visibility, declared on the type or a base type below the engine's.</summary>
        internal static MethodInfo Find(Type type, string name, int parameters) {
            (Type, string, int) key = (type, name, parameters);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType) {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            methods[key] = found;
            return found;
        }

        internal static object Run(object target, MethodInfo method, object[] args) {
            if (method == null) return null;
            try {
                return method.Invoke(target, args);
            } catch (TargetInvocationException e) {
                // Exceptions from script methods are rethrown and end the frame, whereas Unity
                // logs an exception thrown from a message and goes on with the loop.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static bool Call(Component target, string name) {
            MethodInfo method = target is MonoBehaviour ? Find(target.GetType(), name, 0) : null;
            Run(target, method, null);
            return method != null;
        }

        internal static void Wake(Component c) {
            if (c.awake || c.destroyed) return;
            c.awake = true;
            Serializer.FillDefaults(c, 0);
            Run(c, Find(c.GetType(), "Awake", 0), null);
        }

        internal static void WakeTree(GameObject go) {
            if (!go.activeInHierarchy || !go.inScene) return;
            foreach (Component c in go.components.ToArray()) Wake(c);
            foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name) {
            Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c) {
            if (!c.routine.MoveNext()) {
                coroutines.Remove(c);
                return;
            }
            c.frame = frame;
            c.pass = pass;
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
        }

        /// <summary>Resumes the coroutines waiting on that kind of yield (null: the ones resumed after Update).</summary>
        static void Resume(Type kind) {
            pass++;
            foreach (Coroutine c in coroutines.ToArray()) {
                if (!coroutines.Contains(c) || c.pass == pass) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) {
                    coroutines.Remove(c);
                    continue;
                }
                object current = c.routine.Current;
                bool ready = kind != null ? kind.IsInstanceOfType(current)
                    : !(current is WaitForEndOfFrame || current is WaitForFixedUpdate) && c.frame < frame && Time.time >= c.resumeAt;
                if (ready) Step(c);
            }
        }

        /// <summary>Copies a GameObject with its children and components; references inside the copy point at the copies.</summary>
        internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation) {
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if ((object)source == null) return original.CloneAsset();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = placed ? position : source.transform.position;
            copy.transform.rotation = placed ? rotation : source.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map) {
                if (pair.Key is Component && !(pair.Key is Transform)) Serializer.Copy(pair.Key, pair.Value, map);
            }
            WakeTree(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            if (source.transform is RectTransform) copy.transform = copy.transform.ToRect();
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components) {
                if (c is Transform) continue;
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.gameObject = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        internal static void Destroy(Object obj, bool now) {
            if ((object)obj == null || obj.destroyed || obj.destroying) return;
            if (now) DestroyNow(obj);
            else if (!doomed.Contains(obj)) doomed.Add(obj);
        }

        /// <summary>Calls OnDestroy once on each woken component, children first.</summary>
        static void DestroyNow(Object obj) {
            if (obj.destroyed || obj.destroying) return;
            obj.destroying = true;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if ((object)go != null) {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            } else if ((object)component != null) {
                if (component.awake) Run(component, Find(component.GetType(), "OnDestroy", 0), null);
                if (!component.gameObject.destroying) component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }
    }

    /// <summary>The engine's serializer: public and [SerializeField] fields of serializable types.</summary>
    static class Serializer {
        static IEnumerable<FieldInfo> Fields(Type type) {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType)) yield return f;
                }
            }
        }

        static bool Serializable(Type t) {
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return typeof(Object).IsAssignableFrom(t) || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t));
        }

        static object Create(Type t) {
            bool plain = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            return plain ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Null arrays, lists, strings, events and serializable classes become empty ones.</summary>
        internal static void FillDefaults(object target, int depth) {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType())) {
                Type t = f.FieldType;
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) continue;
                object value = f.GetValue(target);
                if (value == null) {
                    value = t == typeof(string) ? string.Empty : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Create(t);
                    f.SetValue(target, value);
                }
                IList list = value as IList;
                if (list == null) {
                    if (!(value is string)) FillDefaults(value, depth + 1);
                    continue;
                }
                foreach (object item in list) {
                    if (item != null && !(item is Object) && !(item is string) && !item.GetType().IsValueType) FillDefaults(item, depth + 1);
                }
            }
        }

        internal static void Copy(object from, object to, Dictionary<Object, Object> map) {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Value(f.GetValue(from), map));
        }

        static object Value(object value, Dictionary<Object, Object> map) {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object) {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            if (value is Events.UnityEventBase) return ((Events.UnityEventBase)value).Copy(map);
            Array array = value as Array;
            if (array != null) {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(Value(array.GetValue(i), map), i);
                return result;
            }
            IList list = value as IList;
            if (list != null) {
                IList result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) result.Add(Value(item, map));
                return result;
            }
            object copy = Create(value.GetType());
            Copy(value, copy, map);
            return copy;
        }
    }
}
