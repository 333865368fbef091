/*
 * Holds an ordered list of path nodes and a cursor into it that a mover steps forward or back.
 * getNextPoint and getPrevPoint move the cursor and return the new node's position, while the
 * lookAt methods read without moving it. When generateRandomPath is set, Start replaces the
 * inspector path with freshly created empty GameObjects, so cursor use must come after Start.
 * isMoving turns true on each step and turns false only when a non-looping path runs off either
 * end.
 */
using UnityEngine;

public class FollowPath : MonoBehaviour {
    public GameObject[] path;
    public bool generateRandomPath;
    public GameObject centerObject;
    public bool loop = true;

    public Vector3 centerOffset = Vector3.zero;
    public Vector3 centerPoint = Vector3.zero;
    public Vector3 placementRadius = Vector3.one * 5;
    public int numberOfNodesToMake = 5;
    public bool keepInitialStart = true;

    // Use this for initialization
    void Start () {
        if(generateRandomPath)
        {
            if(centerObject != null)
            {
                centerPoint = centerObject.transform.position;
            }

            // Generated nodes are new scene objects; this component neither parents them nor
            // destroys them.
            path = new GameObject[numberOfNodesToMake];

            for (int i = 0; i < numberOfNodesToMake; i++)
            {
                // With keepInitialStart set, the first node sits on this object's own position, so
                // the path begins where the mover already is.
                if(i == 0 && keepInitialStart)
                {
                    path[i] = new GameObject("Point " + i);
                    path[i].transform.position = this.gameObject.transform.position;
                    continue;
                }

                // Each axis is drawn independently from center ± radius. With center (0,0,0),
                // offset 0 and the default radius of 5, every node lands inside a 10-unit cube
                // around the origin.
                Vector3 randomPoint = new Vector3( Random.Range((placementRadius.x * -1.0f) + (centerPoint.x + centerOffset.x), placementRadius.x + (centerPoint.x + centerOffset.x)),
                                                    Random.Range((placementRadius.y * -1.0f) + (centerPoint.y + centerOffset.y), placementRadius.y + (centerPoint.y + centerOffset.y)),
                                                    Random.Range((placementRadius.z * -1.0f) + (centerPoint.z + centerOffset.z), placementRadius.z + (centerPoint.z + centerOffset.z)));

                path[i] = new GameObject("Point " + i);
                path[i].transform.position = randomPoint;
            }
            
        }
	}

    private int currentPoint = 0;
    private bool isMoving = false;
    public Vector3 getCurrPoint()
    {
        return path[currentPoint].transform.position;
    }

    public Vector3 lookAtPrevPoint()
    {
        // The step methods keep currentPoint within 0..Length-1, so this normally returns the
        // current node unchanged; the else branch matters only if the index was pushed below zero.
        if(currentPoint >= 0)
        {
            return path[currentPoint].transform.position;
        }
        else
        {
            if (loop)
                return path[path.Length - 1].transform.position;

            return path[0].transform.position;
        }
    }
    public Vector3 getPrevPoint()
    {
        isMoving = true;
        currentPoint--;

        if (currentPoint >= 0)
        {
            return path[currentPoint].transform.position;
        }
        else
        {
            // Without looping, the cursor stays on node 0. With 5 nodes and looping, it moves from
            // 0 to 4.
            if (loop)
            {
                currentPoint = path.Length - 1;
                return path[currentPoint].transform.position;
            }

            isMoving = false;
            currentPoint = 0;
            return path[currentPoint].transform.position; ;
        }        
    }

    public Vector3 lookAtNextPoint()
    {
        if (currentPoint < path.Length)
        {
            return path[currentPoint].transform.position;
        }
        else
        {
            if (loop)
                return path[0].transform.position;

            return path[currentPoint - 1].transform.position;
        }
    }

    public Vector3 getNextPoint()
    {
        isMoving = true;
        // Stepping past the end wraps to 0 when looping; otherwise it stays on the last node and
        // clears isMoving.
        currentPoint++;

        if (currentPoint < path.Length)
        {
            return path[currentPoint].transform.position;
        }
        else
        {
            if (loop)
            {
                currentPoint = 0;
                return path[currentPoint].transform.position;
            }

            isMoving = false;
            currentPoint = path.Length - 1;
            return path[currentPoint].transform.position;
        }
    }

    public bool reachedStartPoint()
    {
        return (currentPoint == 0);
    }

    public bool reachedEndPoint()
    {
        // A single-node path counts as being at both the start and the end.
        return (currentPoint == ((path.Length - 1)));
    }

    public bool isFollowingPath
    {
        get
        {
            return isMoving;
        }
    }

    public int currentPointIndex
    {
        get
        {
            return currentPoint;
        }

        set
        {
            // Indexes past the end wrap around, so with 5 nodes an index of 5 becomes 0.
            currentPoint = value % path.Length;
        }
    }
}
