/*
 * Helpers that items call from events: they add cogs or health through SceneManager, spawn prefabs
 * here or under spawnLocation, destroy the item after a delay, and swing it back and forth about
 * its up axis. The swing needs noteRotation first, because rotate measures its angle from the
 * saved rotation.
 */
using UnityEngine;

public class ItemBehaviours : MonoBehaviour {

    /// <summary>
    /// Makes sure each item gives health at most once, however often IncreasePlayerHealth is
    /// called.
    /// </summary>
    bool alreadyGaveHealth = false;

    Quaternion savedRotation;

    private bool dir_goingRight = false;
    public Transform spawnLocation;

    public void AddCogs(int amount){
        SceneManager.instance.AddCogs(amount);
    }

    public void DespawnAfterTimeframe(float seconds){
        Invoke("DestroyThisItem",seconds);
    }

    public void IncreasePlayerHealth(float amount){
        if(!alreadyGaveHealth){
            SceneManager.instance.player.addHealth(amount);
            alreadyGaveHealth = true;
        }
    }

    public void SpawnItem(GameObject item){
        Instantiate(item, transform.position, transform.rotation);
    }

    public void SpawnItemAtLocation(GameObject item){
        GameObject copy = (GameObject)Instantiate(item, spawnLocation.transform.position, spawnLocation.transform.rotation);
        copy.transform.SetParent(spawnLocation);
                    copy.transform.position = spawnLocation.position;
        copy.transform.rotation = spawnLocation.rotation;
    }

    public void DestroyThisItem(){
        // Pending Invokes, such as the one from DespawnAfterTimeframe, are cancelled before the
        // object is deactivated and destroyed.
        CancelInvoke();
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    public void DebugMessage(string message){
        Debug.Log(message);
    }

    //function to make certain items spin.
    public void noteRotation(){
        savedRotation = transform.rotation;
    }

    /// <summary>
    /// Swings the item about its up axis at limit degrees per second, turning back once it is limit
    /// degrees from the noted rotation.
    /// </summary>
    public void rotate(float limit){
        float angle = Mathf.DeltaAngle(savedRotation.eulerAngles.y, transform.eulerAngles.y);
        if(Mathf.Abs(angle) >= limit){
            // With limit 30, a swing that reaches -30 degrees turns it positive and reaching +30
            // turns it back; between the ends the current direction is kept.
            dir_goingRight = angle < 0;
        }
        transform.Rotate(Vector3.up, (dir_goingRight ? limit : -limit) * Time.deltaTime);
    }
}
