// Stand-in for the FORGE3D effects: the pool spawns a copy of a prefab under a parent; the beam is a
// renderer, so its length is a plain field.
using UnityEngine;

public class F3DPool : MonoBehaviour {
    public static F3DPool instance;

    void Awake() {
        instance = this;
    }

    public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation, Transform parent) {
        Transform spawned = (Transform)Instantiate(prefab, position, rotation);
        spawned.SetParent(parent);
        return spawned;
    }
}

public class F3DBeam : MonoBehaviour {
    public float MaxBeamLength;
}
