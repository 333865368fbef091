// Stand-in for the Unity engine: the built-in components the scripts use. Renderers draw nothing and
// audio makes no sound; they keep the values the scripts give them.
using System.Collections.Generic;

namespace UnityEngine {
    public struct AnimatorStateInfo {
        public int shortNameHash;
    }

    /// <summary>States change at once on Play or CrossFade; its StateMachineBehaviours get OnStateUpdate each frame and OnStateExit on a change.</summary>
    public class Animator : Behaviour {
        int state;
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        public static int StringToHash(string name) {
            int hash = 17;
            foreach (char c in name) hash = unchecked(hash * 31 + c);
            return hash;
        }

        /// <summary>The host's part: what the controller asset gives.</summary>
        public void AddBehaviour(StateMachineBehaviour behaviour) { behaviours.Add(behaviour); }

        public void Play(string stateName) { Play(StringToHash(stateName)); }
        public void Play(int stateNameHash) {
            if (stateNameHash == state) return;
            AnimatorStateInfo left = GetCurrentAnimatorStateInfo(0);
            state = stateNameHash;
            if (left.shortNameHash == 0) return;
            foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateExit(this, left, 0);
        }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { shortNameHash = state }; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float value; floats.TryGetValue(id, out value); return value; }
        /// <summary>
        /// An empty body: the trigger is ignored, whereas Unity's SetTrigger sets a trigger
        /// parameter that can fire a transition.
        /// </summary>
        public void SetTrigger(string name) { }

        void Update() {
            foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only flags the source as playing; isPlaying stays true until Stop, whereas in Unity it
        /// turns false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Camera : Behaviour {
        public float fieldOfView = 60f;
    }

    /// <summary>Taken by Physics.Raycast as a box of its transform's scale around its position.</summary>
    public class Collider : Component {
        public bool enabled = true;
    }

    public class Material : Object {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetFloat(string name, float value) { values[name] = value; }
        public float GetFloat(string name) { object v; return values.TryGetValue(name, out v) ? (float)v : 0f; }
        public void SetColor(string name, Color value) { values[name] = value; }
        public Color GetColor(string name) { object v; return values.TryGetValue(name, out v) ? (Color)v : Color.white; }
    }

    public class Renderer : Component {
        [SerializeField] Material assigned;
        public bool enabled = true;
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1, 1, 0, 0);
        /// <summary>
        /// Returns the assigned material itself, creating a blank one if none is set, whereas
        /// Unity's Renderer.material hands out a per-renderer copy of the shared material.
        /// </summary>
        public Material material { get { return assigned ?? (assigned = new Material()); } set { assigned = value; } }
    }

    public class Mesh : Object {
        Vector2[] secondUVs = new Vector2[0];
        public Vector2[] uv2 { get { return (Vector2[])secondUVs.Clone(); } set { secondUVs = (Vector2[])value.Clone(); } }
    }

    public class MeshFilter : Component {
        public Mesh sharedMesh;
        /// <summary>
        /// Gives the shared mesh itself, whereas Unity's MeshFilter.mesh returns a per-filter copy
        /// on first access.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class ParticleSystem : Component {
        public int maxParticles = 1000;
        public float startSpeed = 5f;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    /// <summary>Moves by its velocity each fixed step; forces change the velocity.</summary>
    public class Rigidbody : Component {
        public float mass = 1f;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode) {
            switch (mode) {
                case ForceMode.Force: velocity = velocity + force * (Time.deltaTime / mass); break;
                case ForceMode.Acceleration: velocity = velocity + force * Time.deltaTime; break;
                case ForceMode.Impulse: velocity = velocity + force / mass; break;
                default: velocity = velocity + force; break;
            }
        }

        /// <summary>
        /// Velocity alone moves the body, with no gravity and no collisions, whereas a default
        /// Unity Rigidbody falls under gravity.
        /// </summary>
        void FixedUpdate() { transform.position = transform.position + velocity * Time.deltaTime; }
    }

    public struct RaycastHit {
        public Collider collider;
        public float distance;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics {
        /// <summary>Hits the nearest enabled collider of an active object in the scene.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
            Vector3 d = direction.normalized;
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (GameObject go in Host.objects) {
                if (!go.inScene || !go.activeInHierarchy) continue;
                foreach (Component c in go.components) {
                    Collider collider = c as Collider;
                    if ((object)collider == null || !collider.enabled || collider.destroyed) continue;
                    Vector3 center = go.transform.position, half = go.transform.lossyScale * 0.5f;
                    float near = 0f, far = maxDistance;
                    if (Slab(origin.x, d.x, center.x, half.x, ref near, ref far) && Slab(origin.y, d.y, center.y, half.y, ref near, ref far)
                        && Slab(origin.z, d.z, center.z, half.z, ref near, ref far) && near > 0f && near <= hitInfo.distance) {
                        hitInfo = new RaycastHit { collider = collider, distance = near };
                    }
                }
            }
            return (object)hitInfo.collider != null;
        }

        static bool Slab(float origin, float direction, float center, float half, ref float near, ref float far) {
            half = Mathf.Abs(half);
            if (Mathf.Abs(direction) < 1e-7f) return origin >= center - half && origin <= center + half;
            float t1 = (center - half - origin) / direction, t2 = (center + half - origin) / direction;
            near = System.Math.Max(near, System.Math.Min(t1, t2));
            far = System.Math.Min(far, System.Math.Max(t1, t2));
            return near <= far;
        }
    }
}
