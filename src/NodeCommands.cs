/*
 * Commands that a path node runs on a GeoTraveller: changing its speed, holding it and releasing
 * it, and spawning a pickup. WaitCommandTest stores the traveller, sets shouldWait and releases it
 * after waitDuration unless EndWait, resumeTraveller or stopTraveller acts first. A release clears
 * shouldWait, calls PrepareForTravel and forgets the traveller. Items spawn only while
 * SceneManager's shouldSpawnHealth is set, and each spawn clears that flag.
 */
using UnityEngine;

public class NodeCommands : MonoBehaviour {

    GeoTraveller currentTraveller;
    public float waitDuration;
    public Transform[] itemSpawnLocations;

    public void SpeedUpTraveller(GeoTraveller traveller){
        traveller.modSpeed = 3f;
    }

    public void ResetTravellerSpeed(GeoTraveller traveller){
        traveller.modSpeed = 1f;
    }

    public void stopTraveller(){
        // Cancelling the timeout keeps the traveller held until resumeTraveller or EndWait; the
        // reference is kept so that they can release it.
        CancelInvoke();
        if( currentTraveller != null ){
            currentTraveller.shouldWait = true; 
        }
    }

    public void resumeTraveller(){
        CancelInvoke();
        if(currentTraveller != null ){
            currentTraveller.shouldWait = false; 
            currentTraveller.PrepareForTravel();
            currentTraveller = null;
        }
    }

	public void WaitCommandTest(GeoTraveller traveller){
        currentTraveller = traveller;
        currentTraveller.shouldWait = true;
        // Invoke finds WaitCommandTimeout by name, so renaming it would stop the automatic
        // release.
        Invoke("WaitCommandTimeout",waitDuration);
    }

    void WaitCommandTimeout(){
        EndWaitSequence(currentTraveller);
    }

    void EndWaitSequence(GeoTraveller traveller){
        if(traveller != null){
            traveller.shouldWait = false;
            traveller.PrepareForTravel();
            currentTraveller = null;
        }
    }

    public void EndWait(){
        CancelInvoke("WaitCommandTimeout");
        EndWaitSequence(currentTraveller);
    }


    public void SpawnItem(GameObject item){
        if(SceneManager.instance.shouldSpawnHealth){
            if(itemSpawnLocations.Length == 0){
                // With no spawn points set, the item appears 2 units above the node and is
                // parented to it.
                GameObject copy = (GameObject)Instantiate(item, new Vector3( gameObject.transform.position.x, gameObject.transform.position.y + 2.0f, gameObject.transform.position.z ), gameObject.transform.rotation);
                copy.transform.SetParent(gameObject.transform);
                SceneManager.instance.shouldSpawnHealth = false;
            } else {
                //random spawn picking
                int randomIndex = Random.Range(0,itemSpawnLocations.Length);

                // Random.Range with int arguments excludes the upper bound, so randomIndex is
                // always a valid index.
                GameObject copy = (GameObject)Instantiate(item, itemSpawnLocations[randomIndex].position, itemSpawnLocations[randomIndex].rotation);
                copy.transform.SetParent(itemSpawnLocations[randomIndex]);
                SceneManager.instance.shouldSpawnHealth = false;
            }
        }
    }
}
