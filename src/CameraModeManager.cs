using UnityEngine;

/// <summary>
/// Holds the camera mode and stereo value chosen in the menus; both are static so they outlast
/// scene loads.
/// </summary>
public class CameraModeManager {
    public enum CameraMode { Swipe, Cardboard }

    public static CameraMode cameraMode;
    /// <summary>
    /// -1 means no stereo value was chosen.
    /// </summary>
    public static float stereoEffect = -1;
}
