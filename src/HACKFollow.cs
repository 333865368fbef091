using UnityEngine;

/// <summary>
/// Copies position only, without lag, every frame.
/// </summary>
public class HACKFollow : MonoBehaviour {
    public GameObject parentToFollow;
	
	// Update is called once per frame
	void Update () {
        transform.position = parentToFollow.transform.position;
	}
}
