/*
 * Pulls this object toward the parent reference plus offset on each frame that enableLerp is on.
 * If something turns enableLerp off, it turns back on once the gap reaches thresholdDistance.
 */
using UnityEngine;

public class ElasticParent : MonoBehaviour {
    public GameObject parentReference;
    public float thresholdDistance;
    public Vector3 offset = Vector3.zero;
    public float transitionSpeed = 10.0f;
    public float multiplier = 10.0f;

    public bool enableLerp { get; set; }

    void Start()
    {
        enableLerp = true;
    }

	// Update is called once per frame
	void Update () {
	    if(!enableLerp && Vector3.Distance(parentReference.transform.position + offset, transform.position) >= thresholdDistance ){
            enableLerp = true;
        }

        if (enableLerp)
        {
            // Vector3.Lerp clamps its factor to 1, so with the defaults (10 * 10 * deltaTime) any
            // frame of 0.01 s or longer snaps straight to the target.
            this.transform.position = Vector3.Lerp(this.transform.position, parentReference.transform.position + offset, transitionSpeed * multiplier * Time.deltaTime);
        }
	}
}
