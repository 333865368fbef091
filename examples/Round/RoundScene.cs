/*
 * Builds a small round entirely in code: four prefabs (weapon, drone, score effect, beam), the
 * managers, a HUD, the player with its cameras, and a ring of four path nodes, three of them
 * holding a drone wave. Parentless objects made through Make are deactivated and collected in
 * roots while their fields are wired, and Start activates them in creation order. Program reads
 * the public fields and calls AimAtNearestDrone each frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The round scene, built from the game's classes and wired as the inspector would wire them. Its
/// roots stay inactive, so that nothing wakes, until Start.
/// </summary>
public class RoundScene {
    public GameDataManager gameData;
    public SceneManager sceneManager;
    public HUDManager hud;
    public PlayerManager player;
    public GeoTraveller traveller;
    public PlayerGazeController gaze;
    public GameObject dronePrefab;
    public readonly List<GeoNode> nodes = new List<GeoNode>();
    public readonly List<DroneAttackGroupManager> waves = new List<DroneAttackGroupManager>();
    /// <summary>
    /// Only parentless objects made through Make land here, in creation order: GameData, Audio,
    /// Pool, HUD, SceneManager, Player, then Node 0 to Node 3.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();

    public RoundScene() {
        // Prefabs are made with new GameObject rather than Make, so they are neither deactivated
        // nor listed in roots; Host.Prefab alone keeps them out of the scene.
        GameObject weapon = Host.Prefab(new GameObject("default"));
        WeaponManager weaponManager = weapon.AddComponent<WeaponManager>();
        weaponManager.baseDamageRating = 35;

        dronePrefab = Host.Prefab(new GameObject("Drone"));
        dronePrefab.tag = "enemy";
        // The host's Physics.Raycast treats a collider as a box of its object's lossy scale, so
        // each drone copy is hit as a cube 2 units wide.
        dronePrefab.transform.localScale = Vector3.one * 2;
        DroneController drone = dronePrefab.AddComponent<DroneController>();
        // DroneController's spawn and despawn toggle this collider, and AimAtNearestDrone skips
        // drones whose collider is off; its attack plays the Animator state Attack.
        dronePrefab.AddComponent<Collider>();
        dronePrefab.AddComponent<Animator>();
        GameObject body = Make("Body", dronePrefab.transform);
        // Body is the only root element, so spawn and despawn show and hide the drone by toggling
        // this one child.
        drone.rootElements = new[] { body };
        drone.skinableElements = new[] { body.AddComponent<Renderer>() };

        GameObject scoreEffect = Host.Prefab(new GameObject("ScoreFX"));
        ScoreFX scoreFX = scoreEffect.AddComponent<ScoreFX>();
        scoreFX.multiplierFrontText = Label("Multiplier", scoreEffect.transform);
        scoreFX.multiplierBackText = Label("Multiplier Shadow", scoreEffect.transform);
        scoreFX.scoreFrontText = Label("Score", scoreEffect.transform);
        scoreFX.scoreBackText = Label("Score Shadow", scoreEffect.transform);
        scoreFX.alphaCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(2, 0));

        GameObject beam = Host.Prefab(new GameObject("Beam"));
        beam.AddComponent<F3DBeam>();

        gameData = Make("GameData").AddComponent<GameDataManager>();
        gameData.weaponLibrary.Add(new GameDataManager.PlayerWeapon { name = "default", weaponManager = weaponManager });
        GameDataManager.BotSkin skin = new GameDataManager.BotSkin { matReplacement = new Material(), targetBot = drone };
        gameData.skinLibrary.Add(new GameDataManager.BotSkinSet { skinName = "Default", botSkinSet = new[] { skin } });
        Make("Audio").AddComponent<AudioManager>();
        Make("Pool").AddComponent<F3DPool>();

        GameObject hudObject = Make("HUD");
        hud = hudObject.AddComponent<HUDManager>();
        hud.HUDGameObject = hudObject;
        hud.hud = new Material();
        hud.damageGUI = new Material();
        hud.playerHealth = new Material();
        hud.playerShields = new Material();
        hud.blackFade = Make("Fade", hudObject.transform).AddComponent<Animator>();
        GameObject report = Make("Report", hudObject.transform);
        // Report is a child, so Start, which activates only roots, leaves it inactive; the report
        // labels below live under it, and Program reads them after the round.
        report.SetActive(false);
        hud.postGameReport = report.AddComponent<Animator>();
        hud.dangerWarning = Make("Danger", hudObject.transform);
        hud.multiplierTexts = new[] { Label("Multiplier", hudObject.transform) };
        hud.killCounters = new[] { Label("Kills", hudObject.transform) };
        hud.playerScoreTexts = new[] { Label("Score", hudObject.transform) };
        hud.postGameReportScores = new[] { Label("Report Score", report.transform) };
        hud.postGameTimes = new[] { Label("Report Time", report.transform) };
        hud.postGameKills = new[] { Label("Report Kills", report.transform) };
        hud.postGameCogs = new[] { Label("Report Cogs", report.transform) };
        hud.fullScreenPostGameLocation = Make("Full Screen Report", hudObject.transform).transform;
        hud.VRPostGameLocation = Make("VR Report", hudObject.transform).transform;
        hud.pulseCurves = new[] { new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.25f, 1.5f), new Keyframe(0.5f, 1)) };

        GameObject managerObject = Make("SceneManager");
        sceneManager = managerObject.AddComponent<SceneManager>();
        sceneManager.difficultyCurve = new AnimationCurve(new Keyframe(0, 0.2f), new Keyframe(3, 1));
        sceneManager.x1MultiplierColor = Color.white;
        sceneManager.x2MultiplierColor = Color.cyan;
        sceneManager.x4MultiplierColor = Color.green;
        sceneManager.x8MultiplierColor = Color.yellow;
        sceneManager.x16MultiplierColor = Color.red;
        sceneManager.x32MultiplierColor = Color.blue;
        sceneManager.hudManager = hud;
        sceneManager.cardboardComponent = managerObject.AddComponent<Cardboard>();
        sceneManager.scoreVisualEffect = scoreEffect;
        sceneManager.difficultyDebug = Label("Difficulty", managerObject.transform);
        sceneManager.expectedTime = Label("Expected Time", managerObject.transform);
        sceneManager.actualTime = Label("Actual Time", managerObject.transform);
        sceneManager.average = Label("Average", managerObject.transform);
        sceneManager.recent = Label("Recent", managerObject.transform);
        sceneManager.raw = Label("Raw", managerObject.transform);

        GameObject playerObject = Make("Player");
        traveller = playerObject.AddComponent<GeoTraveller>();
        traveller.globalSpeed = 4;
        player = playerObject.AddComponent<PlayerManager>();
        player.playerTraveller = traveller;
        sceneManager.player = player;
        GameObject mainCamera = Make("Main Camera", playerObject.transform);
        sceneManager.mainCardboardCamera = mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<StereoController>();
        sceneManager.flareRenderer = Make("Flare Camera", playerObject.transform).AddComponent<Camera>();
        GameObject gazeCamera = Make("Gaze Camera", playerObject.transform);
        // The gaze sits 1.5 units above the player's origin; spawn points are 2 or 3 units above
        // their node, and every node lies at height 0.
        gazeCamera.transform.localPosition = new Vector3(0, 1.5f, 0);
        gaze = gazeCamera.AddComponent<PlayerGazeController>();
        gaze.sceneManager = sceneManager;
        gaze.projectilePrefab = beam;
        gaze.projectileLocation = gazeCamera;
        gaze.laserLoop_AS = gazeCamera.AddComponent<AudioSource>();
        gaze.laserWarmup_AS = gazeCamera.AddComponent<AudioSource>();
        player.weaponSpawnLocation = Make("Weapon Spawn", gazeCamera.transform).transform;

        // Four corners of a 40 by 40 square on the ground plane.
        Vector3[] corners = { new Vector3(0, 0, 0), new Vector3(40, 0, 0), new Vector3(40, 0, 40), new Vector3(0, 0, 40) };
        foreach (Vector3 corner in corners) {
            GameObject node = Make("Node " + nodes.Count);
            node.transform.position = corner;
            nodes.Add(node.AddComponent<GeoNode>());
        }
        // Each node links only to the next, and the modulo closes the ring: for i = 3, (3 + 1) % 4
        // = 0, giving 0 -> 1 -> 2 -> 3 -> 0.
        for (int i = 0; i < nodes.Count; i++) {
            nodes[i].connectedNodes.Add(nodes[(i + 1) % nodes.Count]);
        }
        // The player starts at node 0, which gets no wave; nodes 1 to 3 each get one, so waves
        // holds three managers in that order.
        traveller.startLocations.Add(nodes[0]);
        for (int i = 1; i < nodes.Count; i++) {
            AddWave(nodes[i]);
        }
    }

    /// <summary>Wakes the scene, root by root.</summary>
    public void Start() {
        foreach (GameObject root in roots) {
            root.SetActive(true);
        }
    }

    /// <summary>Turns the gaze to the nearest living drone, as the player would.</summary>
    public void AimAtNearestDrone() {
        Transform eye = gaze.transform;
        // Only drones that are alive and whose collider is enabled count, since despawn disables
        // the collider; of those the one nearest the eye wins, and FirstOrDefault gives null when
        // none is left, leaving the eye's rotation unchanged.
        DroneController target = Object.FindObjectsOfType<DroneController>()
            .Where(d => d.checkIsAlive() && d.GetComponent<Collider>().enabled)
            .OrderBy(d => Vector3.Distance(d.transform.position, eye.position)).FirstOrDefault();
        if (target != null) {
            eye.rotation = Quaternion.LookRotation(target.transform.position - eye.position);
        }
    }

    /// <summary>
    /// Puts a wait command and a drone wave on the node: arriving there starts the wait and then
    /// spawns the attackers, in the order the listeners are added, and the wave's completion ends
    /// the wait.
    /// </summary>
    void AddWave(GeoNode node) {
        NodeCommands commands = node.gameObject.AddComponent<NodeCommands>();
        commands.waitDuration = 20;
        DroneAttackGroupManager wave = node.gameObject.AddComponent<DroneAttackGroupManager>();
        // There is only one drone group, so its spawn weight of 100 has no other group to compete
        // with.
        wave.dronePrefabs = new[] { new DroneGroup { drone = dronePrefab, spawnWeight = 100 } };
        wave.attackCommands = new[] { new Vector2(0, 1) };
        wave.eastSpawnLocations = SpawnPoints(node, new Vector3(12, 0, 0));
        wave.westSpawnLocations = SpawnPoints(node, new Vector3(-12, 0, 0));
        wave.northSpawnLocations = SpawnPoints(node, new Vector3(0, 0, 12));
        wave.southSpawnLocations = SpawnPoints(node, new Vector3(0, 0, -12));
        node.OnArrival.AddListener(commands.WaitCommandTest);
        node.OnArrival.AddListener(wave.spawnAttackers);
        wave.OnEncounterComplete.AddListener(commands.EndWait);
        waves.Add(wave);
    }

    /// <summary>Four points in a row across the heading, ahead of the node.</summary>
    GameObject[] SpawnPoints(GeoNode node, Vector3 ahead) {
        // Swapping x and z turns an east or west heading into a row along z, and a north or south
        // heading into a row along x; east (12, 0, 0) gives (0, 0, 1). West gives (0, 0, -1), but
        // the offsets below are symmetric, so the same four positions come out in reverse order.
        Vector3 across = new Vector3(ahead.z, 0, ahead.x).normalized;
        GameObject[] points = new GameObject[4];
        for (int i = 0; i < points.Length; i++) {
            points[i] = Make("Spawn Point", node.transform);
            // Offsets along the row are -6, -2, 2, 6 and heights alternate 2, 3, 2, 3: for node 1
            // at (40, 0, 0) heading east the points are (52, 2, -6), (52, 3, -2), (52, 2, 2), (52,
            // 3, 6).
            points[i].transform.position = node.transform.position + ahead + across * (i * 4 - 6) + Vector3.up * (2 + i % 2);
        }
        return points;
    }

    GameObject Make(string name, Transform parent = null) {
        GameObject go = new GameObject(name);
        // A root is deactivated before any component is added and is listed for Start; a child
        // keeps its own active flag but stays inactive in the hierarchy under a deactivated root.
        if (parent == null) {
            go.SetActive(false);
            roots.Add(go);
        } else {
            go.transform.SetParent(parent);
        }
        return go;
    }

    Text Label(string name, Transform parent) {
        return Make(name, parent).AddComponent<Text>();
    }
}
