/*
 * Holds one node of a graph of scene objects: its outgoing links, the nodes that link to it, an
 * integer cost and the travellers on it. appendExistingNode links nodes, adjusts both costs and
 * records the reverse dependency that removeNode later uses to strip incoming links. The register
 * methods track travellers and raise the arrival and departure events.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GeoNode : MonoBehaviour {

    public List<GeoNode> connectedNodes = new List<GeoNode>();
    /// <summary>
    /// Nodes that hold a link to this one; removeNode walks this list to unlink them.
    /// </summary>
    public List<GeoNode> dependentNodes = new List<GeoNode>();
    public int cost;
    public int uniqueID { get; private set; }

    /// <summary>
    /// Travellers now on this node; duplicates are possible because registerTraveller adds without
    /// checking.
    /// </summary>
    List<GeoTraveller> visitors = new List<GeoTraveller>();

    public TravEvent OnArrival;
    public TravEvent OnDeparture;

    public Color nodeColor = Color.green;

    /// <summary>
    /// Set once this node has made a two-way link; only the gizmo drawing reads it.
    /// </summary>
    private bool doubleLinkedNode = false;

    public GeoNode() {
        // Each new instance takes the next value from the shared static counter.
        uniqueID = UniqueNodeID.getUniqueID();
    }

    private void OnDestroy() {
        removeNode();
    }

    private void Start() {
        recalculateInitialCosts();
    }

    /// <summary>
    /// Adds to the current cost rather than resetting it: minus 1 per outgoing link and plus 2 per
    /// dependent, so a cost of 5 with 3 links and 1 dependent becomes 4.
    /// </summary>
    public void recalculateInitialCosts() {
        for (int i = 0; i < connectedNodes.Count; i++) {
            cost += -1;
        }
        for (int i = 0; i < dependentNodes.Count; i++) {
            cost += 2;
        }
    }

    public void registerTravellers(GeoTraveller[] travellers) {
        for (int i = 0; i < travellers.Length; i++) {
            registerTraveller(travellers[i]);
        }
    }

    public void registerTraveller(GeoTraveller traveller) {
        visitors.Add(traveller);
        OnArrival.Invoke(traveller);
    }

    public void unregisterTravellers(GeoTraveller[] travellers) {
        for (int i = 0; i < travellers.Length; i++) {
            // Only travellers that are present are removed, so absent ones raise no departure
            // event.
            if (visitors.Contains(travellers[i])) {
                unregisterTraveller(travellers[i]);
            }
        }
    }

    public void unregisterTraveller(GeoTraveller traveller) {
        visitors.Remove(traveller);
        OnDeparture.Invoke(traveller);
    }

    public int getCost(GeoNode targetNode) {
        return cost;
    }

    public int modifyCost(GeoNode targetNode, int mod) {
        cost += mod;
        return cost;
    }

    public int modifyCost(int mod) {
        this.cost += mod;
        return cost;
    }

    public int getVisitorCount() {
        return visitors.Count;
    }

    public GeoNode appendNewNode(bool doubleLink = false) {
        GameObject appended = new GameObject("Node");
        GeoNode script = appended.AddComponent<GeoNode>();

        appended.transform.position = this.transform.position;

        return appendExistingNode(script, doubleLink);
    }

    public void appendExistingNodes(GeoNode[] nodesToAdd, bool doubleLink = false) {
        for (int i = 0; i < nodesToAdd.Length; i++) {
            appendExistingNode(nodesToAdd[i], doubleLink);
        }
    }

    public GeoNode appendExistingNode(GeoNode nodeToAdd, bool doubleLink = false) {
        
        // The back link gives this node +1 and nodeToAdd -1, and the forward link below reverses
        // both, so a new two-way link leaves both costs unchanged.
        if (doubleLink) {
            doubleLinkedNode = true;

            //prevent loopbacks
            if (!nodeToAdd.connectedNodes.Contains(this)) {
                nodeToAdd.connectedNodes.Add(this);
                cost += 1;
                nodeToAdd.modifyCost(-1);
                registerDependency(nodeToAdd);
            }
        }

        //prevent loopbacks
        if (!connectedNodes.Contains(nodeToAdd)) {
            connectedNodes.Add(nodeToAdd);
            cost += -1;
            nodeToAdd.modifyCost(1);
            nodeToAdd.registerDependency(this);
        }
        
        // The appended node becomes a sibling under this node's parent.
        nodeToAdd.transform.SetParent(this.transform.parent);

        return nodeToAdd;
    }

    public void registerDependency(GeoNode dependent) {
        dependentNodes.Add(dependent);
    }

    public void removeNode() {
        dependentNodes.TrimExcess();
        // Walks backwards because entries are removed from the list during the loop.
        for (int i = dependentNodes.Count - 1; i >= 0; i--) {
            if (dependentNodes[i].connectedNodes.Contains(this)) {
                dependentNodes[i].connectedNodes.Remove(this);
            }
            dependentNodes.Remove(dependentNodes[i]);
        }
        Destroy(this.gameObject);
    }

    private void OnDrawGizmos() {
        Gizmos.color = nodeColor;
        Gizmos.DrawCube(gameObject.transform.position, Vector3.one);
        // The yellow outline marks a node that has made a two-way link.
        if (doubleLinkedNode) {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(gameObject.transform.position, Vector3.one);
        }

        if (connectedNodes.Count != 0) {
            for (int i = 0; i < connectedNodes.Count; i++) {
                Gizmos.color = Color.blue;
                Gizmos.DrawLine(gameObject.transform.position, connectedNodes[i].transform.position);
            }
        }
        
    }

    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.white;
        Gizmos.DrawCube(gameObject.transform.position, Vector3.one);
        if (doubleLinkedNode) {
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(gameObject.transform.position, Vector3.one);
        }

        if (connectedNodes.Count != 0) {
            for (int i = 0; i < connectedNodes.Count; i++) {
                Gizmos.color = Color.white;
                Gizmos.DrawLine(gameObject.transform.position, connectedNodes[i].transform.position);
            }
        }

    }

}
