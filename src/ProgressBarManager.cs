/*
 * Shows a value on the material's "_StatusPercent" for 0.25 seconds after the latest SetProgress,
 * then resets it to 1. CancelInvoke drops earlier pending resets.
 */
using UnityEngine;

public class ProgressBarManager : MonoBehaviour {
	public void SetProgress(float progress) {
		CancelInvoke();
		gameObject.GetComponent<Renderer>().material.SetFloat("_StatusPercent", progress);
		Invoke("timeout", 0.25f);
	}

	void timeout() {
		gameObject.GetComponent<Renderer>().material.SetFloat("_StatusPercent", 1f);
	}
}
