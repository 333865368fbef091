/*
 * Marks a waypoint that a traveller moves through. On Start, a non-end node picks one of its
 * possible next nodes at random, and a node with attackers registers itself with each attacker's
 * DroneAttackGroupManager. A traveller registers as visitor on arrival and unregisters on leaving,
 * which also releases the attackers' target. The getters expose the wait time, the speed
 * multiplier and the chosen next node.
 */
using UnityEngine;

public class PathNode : MonoBehaviour {
    public bool isEndNode;  
    [SerializeField] private PathNode[] possibleNextNodes;
    [SerializeField] private float waitTime;
    [SerializeField] private float speedMultiplier = 1;
    /// <summary>
    /// -1 means no next node has been chosen, which is the case for end nodes because Start skips
    /// setNextLocation for them.
    /// </summary>
    public int nextLocation = -1;
    [SerializeField] private bool isEnemyAttackArea;
    [SerializeField] private GameObject[] enemyAttackers;

    public GameObject visitor;
    public bool isLoopNode;


    void Start()
    {
        if(!isEndNode)
        {
            setNextLocation();
        }

        if(enemyAttackers.Length > 0)
        {
            registerWithEnemies();
        }
    }

    private void registerWithEnemies()
    {
        for (int i = 0; i < enemyAttackers.Length; i ++)
        {
            enemyAttackers[i].GetComponent<DroneAttackGroupManager>().registerListener(gameObject);
        }
    }

    private void unregisterWithEnemies()
    {
        for(int i = 0; i < enemyAttackers.Length; i++)
        {
            enemyAttackers[i].GetComponent<DroneAttackGroupManager>().unregisterTarget();
        }
    }

    public void registerVisitor(GameObject traveller)
    {
        visitor = traveller;
    }

    public void unregisterVisitor()
    {
        visitor = null;
        unregisterWithEnemies();
    }

   private void allDronesDead()
    {
        // Relays the message to the current visitor, so a visitor must be registered; after
        // unregisterVisitor the field is null.
        visitor.SendMessage("allDronesDead");
       
    }

    void OnDrawGizmosSelected()
    {
        if(nextLocation != -1)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(transform.position, possibleNextNodes[nextLocation].transform.position);
        }
    }

    public bool queryAttackers()
    {
        if (isEnemyAttackArea)
        {
            spawnAttackGroup();
            return true;
        }

        return false;
    }

    void spawnAttackGroup()
    {
        if (enemyAttackers.Length != 0)
        {
            int randomSpawn = Random.Range(0, enemyAttackers.Length);
        }
    }

    public bool getEndStatus()
    {
        return isEndNode;
    }

    public float getSpeedMultiplier()
    {
        return speedMultiplier;
    }

    public float getWaitTime()
    {
        return waitTime;
    }

    public PathNode getNextNode()
    {
        if(nextLocation != -1)
        {
            return possibleNextNodes[nextLocation];
        }

        return null;
    }

    public void setNextLocation()
    {
        Debug.Log("registeringNodes");
        // Int Random.Range excludes the upper bound, so when the array is non-empty the result is
        // a valid index into possibleNextNodes. Calling this again re-rolls the branch.
        nextLocation = Random.Range(0, possibleNextNodes.Length);
    }

  
}
