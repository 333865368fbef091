/*
 * Moves this object along a chain of PathNode objects, beginning at a randomly chosen start node.
 * Start joins each node's nextLocation into a digit string up to an end or loop node and parses it
 * into a path number. If that number matches the one saved in GameDataManager data, it rerolls the
 * node choices, up to 16 times, then saves the result. travelToTarget then visits node after node
 * until one reports end status.
 */
using UnityEngine;
using System.Collections;

public class Pathfinder : MonoBehaviour {
	public GameObject sceneManager;

	public PathNode[] startNodes;
	public float globalSpeed = 1.0f;
	[Tooltip("Set to true to have the follower use the rotation of the paths")]
	public bool inheritRotation;
	
	public bool recordPath;

	int targetNodeIndex = -1;

	PathNode currentNode;
	
	bool waiting;
	bool nodeHasEnemies;

	int previousPath = -1;
	int currentPath = -1;
	
	void Start () {
		if (GameDataManager.INSTANCE == null) {
			GameDataManager.makeInstance();	
		}

		previousPath = GameDataManager.INSTANCE.getData().path;

		// A random index into startNodes; an empty array makes the following lookup fail.
		targetNodeIndex = Random.Range(0, startNodes.Length);

		currentNode = startNodes[targetNodeIndex];

		PathNode n = currentNode;
		
		string path = string.Empty;
		while(!n.isEndNode && !n.isLoopNode) {
			path += n.nextLocation.ToString();
			
			n = n.getNextNode();
		}

		int num;
		// For example, choices 1, 0 and 2 give "102" and path 102. An empty string or one too long
		// for an int fails to parse and leaves 0.
		int.TryParse(path, out num);
		currentPath = num;

		if(previousPath != -1) {
			for(int i = 0; i < 16; i++) {
				int.TryParse(path, out num);
				currentPath = num;

				if(num == previousPath) {
					path = string.Empty;
					n = currentNode;
					
					while(!n.isEndNode && !n.isLoopNode) {
						// Each node picks a new nextLocation, and the walk follows the new
						// choices.
						n.setNextLocation();
						
						path += n.nextLocation.ToString();
						
						n = n.getNextNode();
					}
				}
				else {
					break;
				}
			}
		}

		GameDataManager.INSTANCE.getData().path = currentPath;

		transform.position = currentNode.transform.position;
		StartCoroutine("travelToTarget");
	}

	void allDronesDead() {
		nodeHasEnemies = false;
	}

	IEnumerator travelToTarget() {
		do {
			PathNode pNode = currentNode;
			PathNode nodeTarget = pNode.getNextNode();
			
			pNode.registerVisitor(gameObject);
			
			nodeHasEnemies = pNode.queryAttackers();
			nodeHasEnemies = true;
			
			float waitTime = pNode.getWaitTime();
			
			waiting = true;
			StartCoroutine("waitTimeout", waitTime);
			
			// Waiting ends when waitTimeout clears the flag or allDronesDead clears
			// nodeHasEnemies.
			while(waiting && nodeHasEnemies) {
				yield return new WaitForEndOfFrame();
			}
			
			StopCoroutine("waitTimeout");
			
			Vector3 startPos = transform.position;
			Quaternion startRot = transform.rotation;
			
			var startTime = Time.time;
			float journeyLength = Vector3.Distance(startPos, nodeTarget.gameObject.transform.position);
			
			// The move ends within 0.25 units of the target rather than at an exact match.
			while(Vector3.Distance(transform.position, nodeTarget.gameObject.transform.position) > 0.25f) {
				// Distance covered is elapsed seconds times globalSpeed times the node's
				// multiplier. A 10-unit leg at combined speed 2 takes about 5 seconds.
				float distCovered = (Time.time - startTime) * (globalSpeed * pNode.getSpeedMultiplier());
				float fracJourney = distCovered / journeyLength;
				
				transform.position = Vector3.Lerp(startPos, nodeTarget.gameObject.transform.position, fracJourney);
				if (inheritRotation) {
					transform.rotation = Quaternion.Slerp(startRot, nodeTarget.gameObject.transform.rotation, fracJourney);
				}
				yield return new WaitForFixedUpdate();
			}
			
			pNode.unregisterVisitor();
			
			currentNode = nodeTarget;
		} while(!currentNode.getEndStatus());
	}
	
	/// <summary>
	/// A zero or negative wait clears the flag at once, before StartCoroutine returns.
	/// </summary>
	IEnumerator waitTimeout(float waitTime) {
		if(waitTime > 0) {
			yield return new WaitForSeconds(waitTime);
		}
		
		waiting = false;
	}
}
