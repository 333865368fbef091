using UnityEngine;
using System;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// One prefab entry in the spawn pool with its share of the wave.
/// </summary>
[Serializable]
public class DroneGroup{
    public GameObject drone;
    [Tooltip("% # of spawn this drone should occupy for this node. use whole numbers out of 100")]
    public int spawnWeight;
}

 /// <summary>
 /// Spawns a drone wave at spawn points chosen by the traveller's heading, scales drones by
 /// difficulty, and times the encounter against an estimate to rate player skill.
 /// </summary>
 public class DroneAttackGroupManager : MonoBehaviour {
    [Tooltip("Drone Spawn Pool.")]
    //arranged in order of biggest concentration first. preferably: red, green, blue.
    public DroneGroup[] dronePrefabs;
    private List<DroneController> droneControllers = new List<DroneController>();
    private List<GameObject> droneSpawnList = new List<GameObject>();
    [Tooltip("Minimum amount of drones to spawn.")]
    public int minimumSpawn = 1;
    /// <summary>
    /// Starts negative so a death reported before any wave does not read as the wave being cleared.
    /// </summary>
    private int droneDeathCounter = -1;

    [Tooltip("All POSSIBLE Spawn Locations.")]
    //Arrays of spawn locations.
    public GameObject[] northSpawnLocations;
    public GameObject[] southSpawnLocations;
    public GameObject[] eastSpawnLocations;
    public GameObject[] westSpawnLocations;
    private int calculatedSpawnCount;

    [Tooltip("Vector2( (int)droneIndex, timestamp in (float)seconds [ relative to spawn ], set to -1 to randomize")]
    //commands for the drone to execute based on a numerical index which defines a specific spawned drone, and a timestamp that signals when it should be executed.
    public Vector2[] attackCommands;

    //interpreting the time taken to complete the encounter.
    private float encounterStartTime = 0;
    private float encounterEndTime = 0;
    private float estimatedTTC = 0; //estimated time to complete
    
    //interpreting events
    private GameObject listener;

    //Events:
    public UnityEvent OnEncounterStart,OnEncounterComplete;

    public void registerListener(GameObject interestedParty){
        listener = interestedParty;
    }

    private bool isMocking = false;
	// Update is called once per frame
    void Update(){
        // Runs mockPlayer only once per death, since isMocking is never cleared.
        if(SceneManager.instance.playerDied && !isMocking){
            mockPlayer();
            isMocking = true;
        }
    }

    public void spawnAttackers(GeoTraveller traveller){
        OnEncounterStart.Invoke();
        encounterStartTime = Time.time;
        GameObject[] relevantSpawnLocations = new GameObject[0];

        //figure out direction, and use the corresponding spawn location for spawning drones.
        switch (traveller.currentHeading.xHead)
        {
            case GeoTraveller.XHeading.EAST:
                    relevantSpawnLocations = eastSpawnLocations;
                    break;
            case GeoTraveller.XHeading.WEST:
                    relevantSpawnLocations = westSpawnLocations;
                    break;
            case GeoTraveller.XHeading.UNDEFINED:
                default:
                    switch (traveller.currentHeading.zHead)
                {
                    case GeoTraveller.ZHeading.NORTH:
                            relevantSpawnLocations = northSpawnLocations;
                            break;
                    case GeoTraveller.ZHeading.SOUTH:
                            relevantSpawnLocations = southSpawnLocations;
                            break;
                    case GeoTraveller.ZHeading.UNDEFINED:
                    default:
                            break;
                }
                    break;
    	}

        // With no spawn points or a dead player, the encounter ends after half a second without
        // reporting time.
        if (relevantSpawnLocations.Length == 0 || SceneManager.instance.playerDied) {
            //if accessory conditions aren't met, exit this command. resume navigation.
            droneDeathCounter = 0;
            Invoke("EarlyExit", 0.5f);
            return;
        }
        //cap spawnrate between a min & max.
        float attackPercent = SceneManager.instance.difficulty;
        // Spawn floor is difficulty times spawn point count, raised to minimumSpawn; e.g. 0.5 with
        // 6 points gives 3.
        int castMinSpawn = (int)(attackPercent * relevantSpawnLocations.Length) < minimumSpawn ? minimumSpawn : (int)(attackPercent*relevantSpawnLocations.Length);
        // The integer Range excludes its maximum, so at most Length - 1 drones spawn and every
        // spawn point index stays in range.
        calculatedSpawnCount = UnityEngine.Random.Range(castMinSpawn,relevantSpawnLocations.Length);
        droneDeathCounter = calculatedSpawnCount;
        droneSpawnList.Clear();
        droneControllers.Clear();

        //determine which prefabs will be used to populate the drone attack wave.
        //append prefabs first so as to get appropriate distribution

        for(int i = 0 ; i < dronePrefabs.Length ; i ++){
            //add an equal number of references of the droneList to our drone pool.
            for(int spawnCount = (int)(dronePrefabs[i].spawnWeight*0.01*relevantSpawnLocations.Length) ; spawnCount > 0 ; spawnCount --){
                droneSpawnList.Add(dronePrefabs[i].drone);
            }
        }

        //finally fill the rest by adding things from red drone group until we've reached the goal.

        if(droneSpawnList.Count - calculatedSpawnCount < 0){
            for(int difference = droneSpawnList.Count - calculatedSpawnCount; difference < 0; difference ++){
                droneSpawnList.Add(dronePrefabs[0].drone);
            }
        }

        for(int spawnIndex = 0; spawnIndex < calculatedSpawnCount; spawnIndex ++){
            if (droneSpawnList.Count >= spawnIndex)
            {
                // The list keeps the order it was filled in, so prefabs appear grouped by pool
                // order across spawn points.
                GameObject copy = (GameObject)Instantiate(droneSpawnList[spawnIndex], relevantSpawnLocations[spawnIndex].transform.position, relevantSpawnLocations[spawnIndex].transform.rotation);
                copy.transform.SetParent(relevantSpawnLocations[spawnIndex].transform);
                //store a reference to our newly created drone.
                if (copy.GetComponentInChildren<DroneController>() != null)
                {
                    droneControllers.Add(copy.GetComponentInChildren<DroneController>());
                }
            }
        }

        //spawn drones
         float nodeWait = (gameObject.GetComponent<NodeCommands>() != null)? gameObject.GetComponent<NodeCommands>().waitDuration : 15f*60f;
        // Higher difficulty shortens the wait share; e.g. difficulty 0.5 at level 2 gives 0.5 -
        // 0.1 = 0.4, floored at 0.01.
        float percentWait = 0.5f - attackPercent * ( SceneManager.instance.difficultyLevel * 0.1f );
        percentWait = percentWait < 0.01f ? 0.01f : percentWait ;
        // The last factor shares the wait among at least 3 slots, so small waves are spread too.
        float attackWaitTime = ((nodeWait * percentWait)/calculatedSpawnCount) * ( calculatedSpawnCount / (float)(calculatedSpawnCount > 3? calculatedSpawnCount : 3));
        
        Debug.Log( attackWaitTime + " waitTime: "+ nodeWait + " percentWait " + percentWait + " calcCount: " + calculatedSpawnCount  ) ;
        //we have a general idea for the threshold of time the player should take to kill all the drones, so now let's distribute it.
        estimatedTTC = nodeWait * percentWait;
        for(int index = 0; index < droneControllers.Count ; index ++){
            //incapacitate childen
            for( int childIndex = 0 ; childIndex < droneControllers[index].rootElements.Length ; childIndex ++){
                droneControllers[index].rootElements[childIndex].SetActive(false);
                droneControllers[index].gameObject.GetComponent<Collider>().enabled = false;
            }
            //modify attack speed and damage based on difficulty and difficulty level.
            //defaults to increased attack/damage on higher difficulty level

            //scale in 3'd. difficulty. 0,1 speed multiplier. ranges from 1.5-2.5 base speed
            droneControllers[index].multAttackSpeed( attackPercent * 1f + (1.5f + (SceneManager.instance.difficultyLevel - 1) * 1f) );
            //droneDamage from 2-5.
            droneControllers[index].multDamage( attackPercent * 3f + (2f + (SceneManager.instance.difficultyLevel - 1) * 3f) );
            // Drone i attacks in its own slot from i times attackWaitTime, with random jitter
            // inside the slot.
            float randomShift = (attackWaitTime*index)+UnityEngine.Random.Range(0f,attackWaitTime);
            // The first drone spawns immediately.
            if(index == 0){
                spawnDrone(droneControllers[index], 0f);
            } else {
                spawnDrone( droneControllers[index], randomShift );
            }

            //we want to take into consideration the ttk for each drone.

            float drone_ttk = droneControllers[index].totalHealth/SceneManager.instance.player.equippedWeaponInstance.damageRating;
            // Adds time-to-kill plus a margin that shrinks as the score multiplier grows; at
            // multiplier 0 the margin is half the kill time.
            estimatedTTC += drone_ttk + drone_ttk/( ( SceneManager.instance.getScoreMultiplier()/32f ) * 18f + 2f);
        }

        for( int index = 0 ; index < attackCommands.Length; index ++){
            StartCoroutine("attackCommand",attackCommands[index]);
        }
	}

    private void spawnDrone(DroneController drone , float preferredTime = -1) {
        drone.registerDroneManager(gameObject);
        float timeToWait = preferredTime == -1f ? UnityEngine.Random.Range(2f, 5f) : preferredTime;
        drone.Invoke("spawn", timeToWait);
        // The first automatic attack always comes 1 to 2 seconds after the drone spawns.
        drone.Invoke("autoAttack", timeToWait +UnityEngine.Random.Range(1f,2f));
    }

    //calculate incremental score for actual game, combine with points here
    public int droneDied(int score) {
        droneDeathCounter--;
        int updatedScore = SceneManager.instance.IncreaseScoreWithMultipliers(score);
        // Fires allDronesDead and ends the encounter once every spawned drone has reported death.
        if(droneDeathCounter <= 0){
            if(listener != null){
                listener.SendMessage("allDronesDead");
            }
            EndEncounter();
        }
        return updatedScore;
    }

    public void unregisterTarget(){
        Debug.Log("UNREGISTERING");
        foreach (DroneController dropPod in droneControllers)
        {
            if(dropPod != null){
                dropPod.StopAttacking();
                dropPod.despawn(dropPod.laughSound);
            }
        }
        droneControllers.Clear();
    }

    public void mockPlayer(){
        GetComponent<NodeCommands>().CancelInvoke();
        GetComponent<NodeCommands>().stopTraveller();
        //make drone attacks return to dormant state
        foreach (DroneController dropPod in droneControllers)
        {
            if(dropPod != null){
                dropPod.StopAttacking();
                dropPod.despawn(dropPod.laughSound);
            }
        }
    }

    private void attackCommand(Vector2 attackDetails){
        // A -1 component picks a random delay of 0 to 9 seconds or a random drone.
        float waitTimestamp = attackDetails.y != -1 ? attackDetails.y : UnityEngine.Random.Range(0,10);
        int targetIndex = attackDetails.x != -1 ? (int)attackDetails.x : UnityEngine.Random.Range(0,droneControllers.Count);
        DroneController target = droneControllers[targetIndex];
        if(target != null && target.checkIsAlive()){
            target.Invoke("attack",waitTimestamp);
            if(!target.isAnimating){
                target.gameObject.GetComponent<Animator>().CrossFade("Attack",0.25f);
            }
        }
    }

     //early exit to ensure that player doesn't throttle due to crash land
     private void EarlyExit(){
        EndEncounter(true);
    }

     private void EndEncounter(bool ignoreTimeReporting = false){
        encounterEndTime = Time.time;
        if(!ignoreTimeReporting){
            //report initial and final time to SceneManager for calculation
            float timeTaken = encounterEndTime - encounterStartTime;
            // Positive when the player beats the estimate; e.g. 30s against 40s gives 0.25.
            float percentElapsed = 1f - timeTaken/estimatedTTC;
            SceneManager.instance.timeDebug(timeTaken,estimatedTTC);
            SceneManager.instance.evaluatePlayerSkill(percentElapsed);
        }
        OnEncounterComplete.Invoke();
    }
}
