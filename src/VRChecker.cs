/*
 * Raises OnShouldUseWarning when the camera mode is Cardboard and OnNoWarning for every other
 * mode.
 */
using UnityEngine;
using UnityEngine.Events;

public class VRChecker : MonoBehaviour {

    public UnityEvent OnShouldUseWarning;
    public UnityEvent OnNoWarning;

	public void checkIfShouldWarn(){
		switch(CameraModeManager.cameraMode){
			default:
				//no warning
				OnNoWarning.Invoke();
				break;
			case CameraModeManager.CameraMode.Cardboard:
				OnShouldUseWarning.Invoke();
				break;
		}
	}
}
