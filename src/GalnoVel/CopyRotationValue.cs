using UnityEngine;

namespace GalnoVel {
	public class CopyRotationValue : MonoBehaviour {
		public Transform target;
		Transform thisTrans;
		// Use this for initialization
		void Start () {
			thisTrans = transform;
			// With no target the component disables itself, so LateUpdate never reads a null
			// target.
			if (target == null) {
				this.enabled = false;
			}
		}
		
		// Update is called once per frame
		void LateUpdate () {
			// The target's world rotation is written as this local rotation. It matches in world
			// space only under an unrotated parent.
			thisTrans.localRotation = target.rotation;
		}
	}
	}
