// Stand-in for the Google Cardboard SDK, a device: the VR mode and the stereo setting are plain fields.
using UnityEngine;

public class Cardboard : MonoBehaviour {
    public bool VRModeEnabled;
}

public class StereoController : MonoBehaviour {
    public float stereoMultiplier = 1f;
}
