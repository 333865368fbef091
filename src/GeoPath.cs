/*
 * Marks a path with a cyan editor sphere and lists its starting nodes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeoPath : MonoBehaviour {

    public List<GeoNode> startingNodes = new List<GeoNode>();

    private void OnDrawGizmos() {
        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(gameObject.transform.position, 1);
    }

}
