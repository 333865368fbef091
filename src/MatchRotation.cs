using UnityEngine;

/// <summary>
/// Copies the world rotation every frame; target must be set.
/// </summary>
public class MatchRotation : MonoBehaviour {
    public GameObject target;
	
	// Update is called once per frame
	void Update () {
        transform.rotation = target.transform.rotation;
	}
}
