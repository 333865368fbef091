/*
 * Moves a GameObject along a graph of GeoNodes, one scored hop at a time. Start picks a start
 * node, moves there and calls PrepareForTravel. PrepareForTravel asks GetNode for a target and
 * runs TravelToTarget, whose arrival step calls PrepareForTravel again, so the loop ends only when
 * no target is found or shouldWait is set. Scoring draws on the last hop's heading, the previous
 * node and the per-node memory in costDictionary, all kept across hops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a node with a cost; serves both as a scored candidate in GetNode and as a remembered entry
/// in costDictionary.
/// </summary>
public class CostCompilation{
	public GeoNode node;
	public int cost;

	public CostCompilation (GeoNode n, int c)
	{
		node = n;
		cost = c;	
	}
}

public class GeoTraveller : MonoBehaviour {

	public enum XHeading {EAST, WEST, UNDEFINED};
	public enum YHeading {UPPER, LOWER, UNDEFINED};
	public enum ZHeading {NORTH, SOUTH, UNDEFINED};

	public class CompHeading {
		public XHeading xHead;
		public YHeading yHead;
		public ZHeading zHead;
	}

	//tell the traveller to renember the costs of which way it went
	public bool deepMemoryEnabled;
	// should I inherit the rotation of the nodes that I am at?
	public bool inheritRotation;

	// I should wait
	[HideInInspector]
	public bool shouldWait;


	//heading variables
	GeoNode previousNode;
	GeoNode currentNode = null;
	GeoNode nodeTarget;

	[HideInInspector]
	public CompHeading currentHeading = null;

	 
	//list of possible paths 
	public List<GeoPath> possiblePaths = new List<GeoPath> ();
	public List<GeoNode> startLocations = new List<GeoNode> ();

	//speed definition
	public float globalSpeed = 1f;
	/// <summary>
	/// Multiplied with globalSpeed in TravelToTarget; 0 holds the traveller in place mid-hop.
	/// </summary>
	public float modSpeed = 1f;
	/// <summary>
	/// Keyed by node uniqueID; written on every choice but read only when deepMemoryEnabled is set.
	/// </summary>
	Dictionary<int, CostCompilation> costDictionary = new Dictionary<int, CostCompilation>();

	//events
	public TravEvent OnPathStart;
	public TravEvent OnPathEnd;

	public TravEvent OnArrival;
	public TravEvent OnDeparture;

	//pause and resume events
	public TravEvent OnPause;
	public TravEvent OnResume;
	#region MonoBehaviour Implementations
	//things that need to happen
	//setup
	// need to see where I am supposed to be
	void Start(){
		Init ();
		StartJourney ();
	}
	#endregion

	#region Journey Management
	void Init(){
		if (GetStartLocation ()) {
			//Next node is ready as desired			
		} else {
			Debug.LogError ("Failed to Initialize traveller with a Node. Ensure proper setup");
		}
	}

	/// <summary>
	/// Prefers a random startLocations entry, else a random starting node of a random path; if
	/// neither yields one, currentNode keeps its value, null at first, and Init logs an error.
	/// </summary>
	GeoNode GetStartLocation(){
		//determine an initial target
		if (startLocations.Count > 0) {
			currentNode = (startLocations [UnityEngine.Random.Range (0, startLocations.Count)]);
		} else if (this.possiblePaths.Count > 0) {
			GeoPath path = possiblePaths[UnityEngine.Random.Range(0, possiblePaths.Count)];
			if (path.startingNodes.Count > 0) {
				currentNode =  path.startingNodes[UnityEngine.Random.Range(0, path.startingNodes.Count)];
			}else{
			}
		} else {
		}

		return currentNode;
	}

	void StartJourney(){
		this.OnPathStart.Invoke (this);
		//move to that point
		transform.position = currentNode.transform.position;
	
		//get the next point
		PrepareForTravel();
	}
	#endregion

	#region Travel Management

	/// <summary>
	/// Scores each neighbour of currentNode as getCost plus a fudge and returns the first after
	/// sorting, or null when there is no node or no neighbour. With heading EAST, UPPER, NORTH, a
	/// neighbour east, above and north gets -30, while the previous node lying west, below and
	/// south gets +80.
	/// </summary>
	GeoNode GetNode(){
		GeoNode retVal = null;
		if (currentNode != null && currentNode.connectedNodes.Count > 0) {
			//create a list of route visits
			List<CostCompilation> visits = new List<CostCompilation> ();

			//for each node of available paths, determine what such a node is worth to go to
			for(int i = 0; i < currentNode.connectedNodes.Count; i++){
				int fudgeCost = 0;

				//if I have a current heading, modify my predilection for my current heading set
				if (currentHeading != null) {
					//based on my current heading, avoid going the opposite way regarding an axis
					switch (currentHeading.xHead) {
					// Per axis, reversing the last direction adds 10 and continuing it subtracts
					// 10; UNDEFINED adds nothing.
					case XHeading.EAST:
						if (this.EvaluateHeading (currentNode.transform, currentNode.connectedNodes [i].transform).xHead == XHeading.WEST) {
							fudgeCost += 10;
						}
						if (EvaluateHeading (currentNode.transform, currentNode.connectedNodes [i].transform).xHead == XHeading.EAST) {
							fudgeCost -= 10;
						}
						break;
					case XHeading.WEST:
						if (EvaluateHeading (currentNode.transform, currentNode.connectedNodes [i].transform).xHead == XHeading.EAST) {
							fudgeCost += 10;
						}

						if (EvaluateHeading (currentNode.transform, currentNode.connectedNodes [i].transform).xHead == XHeading.WEST) {
							fudgeCost -= 10;
						}
						break;
					case XHeading.UNDEFINED:
					default:
						break;
					}

					switch (currentHeading.yHead) {
					case YHeading.UPPER:
						if (this.EvaluateHeading (currentNode.transform, currentNode.connectedNodes [i].transform).yHead == YHeading.LOWER) {
							fudgeCost += 10;
						}
						if (EvaluateHeading (currentNode.transform, currentNode.connectedNodes [i].transform).yHead == YHeading.UPPER) {
							fudgeCost -= 10;
						}
						break;
					case YHeading.LOWER:
						if (EvaluateHeading (currentNode.transform, currentNode.connectedNodes [i].transform).yHead == YHeading.UPPER) {
							fudgeCost += 10;
						}

						if (EvaluateHeading (currentNode.transform, currentNode.connectedNodes [i].transform).yHead == YHeading.LOWER) {
							fudgeCost -= 10;
						}
						break;
					case YHeading.UNDEFINED:
					default:
						break;
					}

					switch (currentHeading.zHead) {
					case ZHeading.NORTH:
						if (this.EvaluateHeading (currentNode.transform, currentNode.connectedNodes [i].transform).zHead == ZHeading.SOUTH) {
							fudgeCost += 10;
						}
						if (EvaluateHeading (currentNode.transform, currentNode.connectedNodes [i].transform).zHead == ZHeading.NORTH) {
							fudgeCost -= 10;
						}
						break;
					case ZHeading.SOUTH:
						if (EvaluateHeading (currentNode.transform, currentNode.connectedNodes [i].transform).zHead == ZHeading.NORTH) {
							fudgeCost += 10;
						}

						if (EvaluateHeading (currentNode.transform, currentNode.connectedNodes [i].transform).zHead == ZHeading.SOUTH) {
							fudgeCost -= 10;
						}
						break;
					case ZHeading.UNDEFINED:
					default:
						break;
					}

					if (deepMemoryEnabled) {
						if (costDictionary.ContainsKey (currentNode.connectedNodes [i].uniqueID)) {
							fudgeCost += costDictionary [currentNode.connectedNodes [i].uniqueID].cost;
						}
					}
					// A heading exists only after a hop was chosen, and by then PrepareForTravel
					// has set previousNode; the +50 discourages turning straight back.
					if (previousNode.gameObject == currentNode.connectedNodes [i].gameObject) {
						fudgeCost += 50;
					}
				}

				//randomize my liking a bit
				fudgeCost += UnityEngine.Random.Range(0, 4);
				// The integer Random.Range excludes its upper bound, so the jitter added above is
				// 0 to 3.
				visits.Add (new CostCompilation (currentNode.connectedNodes [i], currentNode.getCost(currentNode.connectedNodes[i]) 
						+ fudgeCost));
			}


			if (visits.Count > 0) {
				//sort the visits my cost from least to greatest.
				visits.Sort (new NodeComparer());

				retVal = visits [0].node;	
				//remember this cost
				if (!costDictionary.ContainsKey (retVal.uniqueID)) {
					// The stored entry is the same object as visits[0], so its cost becomes 20,
					// then grows by 10 on each later choice; chosen three times, a node is
					// remembered at 40.
					costDictionary.Add (retVal.uniqueID, visits [0]);
					costDictionary[retVal.uniqueID].cost = 20;
				} else {
					//increment its total
					costDictionary[retVal.uniqueID].cost+=10;
				}
			} else {
				retVal = null;
			}

		} else{
			retVal = null;
		}
		if (retVal != null) {
			currentHeading = EvaluateHeading (currentNode.transform, retVal.gameObject.transform);
		}
				
		return retVal;
	}

	/// <summary>
	/// Either I know where I am going or I don't
	/// </summary>
	public void PrepareForTravel(){
		// While shouldWait is set, no target is chosen and no coroutine starts; PrepareForTravel
		// must be called again after clearing it.
		if (shouldWait) {
			return;
		}
		nodeTarget = GetNode ();
		if (nodeTarget != null) {
			Vector3 startPos = this.transform.position;
			Quaternion startRot = this.transform.rotation;
			float startTime = Time.time;
			float journeyLength = Vector3.Distance (startPos, nodeTarget.gameObject.transform.position);
			// previousNode feeds the back-tracking penalty in GetNode.
			if (currentNode != null) {
				previousNode = currentNode;
				currentNode.unregisterTraveller (this);
				this.OnDeparture.Invoke (this);
			}
			StartCoroutine (TravelToTarget (startPos, startRot, startTime, journeyLength));
		} else {
			this.OnPathEnd.Invoke (this);
		}
	}

	/// <summary>
	/// Moves toward the target once per physics step until within 0.25 units. With journeyLength 10
	/// and combined speed 2, fracJourney is 0.5 after 2.5 seconds.
	/// </summary>
	IEnumerator TravelToTarget(Vector3 startPos, Quaternion startRot, float startTime, float journeyLength){
		if (nodeTarget != null) {
			while (Vector3.Distance (transform.position, nodeTarget.gameObject.transform.position) > 0.25f) {
				float distCovered = (Time.time - startTime) * ((globalSpeed * modSpeed));
				float fracJourney = distCovered / journeyLength;

				//check to see if I am intentionally stopped
				//if I am stopping reset my values
				if (modSpeed == 0) {
					startTime = Time.time;
					startPos = this.gameObject.transform.position;
					startRot = this.gameObject.transform.rotation;
					journeyLength = Vector3.Distance (startPos, nodeTarget.gameObject.transform.position);
				}
				transform.position = Vector3.Lerp (startPos, nodeTarget.gameObject.transform.position, fracJourney);
				if (inheritRotation) {
					transform.rotation = Quaternion.Slerp (startRot, nodeTarget.gameObject.transform.rotation, fracJourney);
				}
				yield return new WaitForFixedUpdate ();
			}
			ArriveAtTarget ();
		}

	}

	/// <summary>
	/// Registers at the reached node, fires OnArrival, then picks the next hop, which keeps the
	/// loop going.
	/// </summary>
	void ArriveAtTarget(){
		currentNode = nodeTarget;
		if (currentNode != null) {
			currentNode.registerTraveller (this);
			this.OnArrival.Invoke (this);
		}
		PrepareForTravel ();
	}

	/// <summary>
	/// For each axis, a positive difference gives EAST, UPPER or NORTH, a negative one WEST, LOWER
	/// or SOUTH, and exactly zero UNDEFINED.
	/// </summary>
	CompHeading EvaluateHeading(Transform currentPosition, Transform targetPosition){
		CompHeading retVal = new CompHeading ();
		float x = targetPosition.position.x - currentPosition.position.x;
		float y = targetPosition.position.y - currentPosition.position.y;
		float z = targetPosition.position.z - currentPosition.position.z;

		if (x > 0) {
			retVal.xHead = XHeading.EAST;
		} else if (x < 0) {
			retVal.xHead = XHeading.WEST;
		} else {
			retVal.xHead = XHeading.UNDEFINED;
		}

		if (y > 0) {
			retVal.yHead = YHeading.UPPER;
		} else if (y < 0) {
			retVal.yHead = YHeading.LOWER;
		} else {
			retVal.yHead = YHeading.UNDEFINED;
		}

		if (z > 0) {
			retVal.zHead = ZHeading.NORTH;
		} else if (z < 0) {
			retVal.zHead = ZHeading.SOUTH;
		} else {
			retVal.zHead = ZHeading.UNDEFINED;
		}

		return retVal;
	}
	#endregion
}
