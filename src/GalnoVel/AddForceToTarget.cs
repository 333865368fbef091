/*
 * Each physics step, pushes this Rigidbody toward target with a pull that grows with distance.
 */
using UnityEngine;

namespace GalnoVel {
	public class AddForceToTarget : MonoBehaviour {
		public Transform target;
		public float force;
		public ForceMode mode;

		void FixedUpdate()
		{
			// The direction vector's length is already the distance, so force grows with distance
			// squared; at 10 units the factor is 0.1 and the push is 10 × 0.1 × force.
			float distance = Vector3.Distance(this.transform.position, target.position) * .01f;

			Vector3 vecToTarget = target.position - transform.position;    
			GetComponent<Rigidbody>().AddForce(vecToTarget * (force * distance), mode);    
		}
	}
	}
