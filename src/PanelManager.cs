/*
 * Switches between named UI states. setState activates the requested State, which turns its listed
 * objects on, then off, then fires OnActivate. It fires OnReset on the previously current state
 * and records the new index.
 */
using UnityEngine;

public class PanelManager : MonoBehaviour {

	[System.Serializable]
	public class State {
		public string name;
		public GameObject[] elementsToTurnOn;
		public GameObject[] elementsToTurnOff;
		public UnityEngine.Events.UnityEvent OnActivate;
		public UnityEngine.Events.UnityEvent OnReset;

		public void Activate() {
			for(int i = 0; i < elementsToTurnOn.Length; i++) {
				elementsToTurnOn[i].SetActive(true);
			}

			for(int i = 0; i < elementsToTurnOff.Length; i++) {
				elementsToTurnOff[i].SetActive(false);
			}

			OnActivate.Invoke();
		}

		public void Reset() {
			OnReset.Invoke();
		}
	}

	public State[] states;
	public int currentState = -1;

	public void setState(int nextState) {
		Debug.Log ("Got state: " + nextState + " From State: " + currentState);

		// Repeating the current index does nothing. An index outside the array activates nothing
		// but still becomes current, and the starting -1 resets nothing.
		if (currentState == nextState) {
			return;
		}

		for (int i = 0; i < states.Length; i++) {
			if(i == nextState) {
				states[i].Activate();
			} else if(i == currentState) {
				states[i].Reset();	
			}
		}

		currentState = nextState;
	}
}
