/*
 * Draws debugMesh as a Scene-view gizmo in colorChoice, at this object's position offset by
 * positionFromCenter and with its rotation and scale, so spawn points are visible in the editor.
 */
using UnityEngine;

public class SpawnPositionHelper : MonoBehaviour {

    //helps label spawn positions.
    public Mesh debugMesh;
    public Color colorChoice = Color.green;
    public Vector3 scale = new Vector3(100,100,100);
    public Vector3 positionFromCenter = Vector3.zero;

    void OnDrawGizmos(){
        Gizmos.color = colorChoice;

        Vector3 drawPos = new Vector3(transform.position.x + positionFromCenter.x,transform.position.y + positionFromCenter.y,transform.position.z + positionFromCenter.z);

        Gizmos.DrawMesh(debugMesh,drawPos,gameObject.transform.rotation,scale);
    }

}
