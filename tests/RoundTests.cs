/*
 * Drives a full round scene through the host clock and checks the scene manager, HUD, player,
 * drone waves and end-of-round flow against fixed numbers. Most tests use Round(), which builds
 * the RoundScene, pins the traveller unless travel is asked for, then runs Start and one frame. J4
 * builds the scene by hand so it can swap the difficulty curve before Start. Kills, score and
 * death are driven by calling SceneManager methods directly, and results are read back from HUD
 * text, animator states and material floats. Camera mode and stereo are static and reset by the
 * SceneTest constructor. A test that wants Cardboard must set them before the round is built.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : SceneTest {
    [Fact]
    public void J4_RoundScoring() {
        RoundScene round = new RoundScene();
        round.traveller.globalSpeed = 0;
        // The curve is replaced before Start so the round is built with it.
        round.sceneManager.difficultyCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1));
        round.Start();
        Host.Frame();
        SceneManager scene = round.sceneManager;
        Assert.False(scene.cardboardComponent.VRModeEnabled);
        Assert.Equal(75, scene.mainCardboardCamera.fieldOfView);
        Assert.True(scene.flareRenderer.enabled);
        Assert.Equal(0f, scene.mainCardboardCamera.GetComponent<StereoController>().stereoMultiplier);
        // This HUD scale is the Swipe-mode value. In Cardboard mode the test below expects
        // 1.83874.
        Assert.Equal(2.5359f, round.hud.HUDGameObject.transform.localScale.x);

        Host.Run(15);
        Assert.Equal(0.5f, scene.difficulty, 2);
        // The first kill at this difficulty returns 50 from a base of 10. One frame later the HUD
        // shows the score and the kill count.
        Assert.Equal(50, scene.IncreaseScoreWithMultipliers(10));
        Host.Frame();
        Assert.Equal("50", round.hud.playerScoreTexts[0].text);
        Assert.Equal("1", round.hud.killCounters[0].text);

        // Health spawns are not yet due at 15 seconds but are by 30, when difficulty level 2 is
        // reached.
        Assert.False(scene.shouldSpawnHealth);
        Host.Run(15);
        Assert.True(scene.shouldSpawnHealth);
        Assert.Equal(2, scene.difficultyLevel);
        Assert.Equal("2", scene.difficultyDebug.text);

        scene.evaluatePlayerSkill(0.5f);
        // The traveller was pinned at speed 0, yet the skill evaluation sets it to 0.85. It also
        // raises the weapon above its base rating of 35 (see J7).
        Assert.Equal(0.85f, round.traveller.globalSpeed, 3);
        Assert.True(round.player.equippedWeaponInstance.damageRating > 35);
        Assert.Equal("0.5", scene.average.text);

        scene.pause();
        Assert.True(scene.isPaused);
        scene.AddCogs(5);
        UnityEngine.UI.Text cogs = Add<UnityEngine.UI.Text>();
        // setCogText writes the cog total into whatever Text it is handed. Here that is the 5 just
        // added.
        scene.setCogText(cogs);
        Assert.Equal("5", cogs.text);
    }

    [Fact]
    public void CameraSetup_CardboardTakesTheChosenStereo() {
        CameraModeManager.cameraMode = CameraModeManager.CameraMode.Cardboard;
        CameraModeManager.stereoEffect = 0.6f;
        // The static camera settings are set before Round(), because the scene reads them while it
        // is built.
        SceneManager scene = Round().sceneManager;
        Assert.True(scene.cardboardComponent.VRModeEnabled);
        Assert.Equal(100, scene.mainCardboardCamera.fieldOfView);
        Assert.False(scene.flareRenderer.enabled);
        Assert.Equal(0.6f, scene.mainCardboardCamera.GetComponent<StereoController>().stereoMultiplier);
        Assert.Equal(1.83874f, scene.hudManager.HUDGameObject.transform.localScale.x);
    }

    [Fact]
    public void MultiplierTiers_FollowTheKillCount_AndDropToZeroAfterDeath() {
        RoundScene round = Round();
        SceneManager scene = round.sceneManager;
        Dictionary<int, string> tiers = new Dictionary<int, string> {
            { 5, "x1" }, { 6, "x2" }, { 11, "x2" }, { 12, "x4" }, { 19, "x4" }, { 20, "x8" }, { 30, "x16!" }, { 45, "x32!!!" }, { 46, "x32!!!" }
        };
        for (int kill = 1; kill <= 46; kill++) {
            scene.IncreaseScoreWithMultipliers(10);
            string tier;
            if (tiers.TryGetValue(kill, out tier)) {
                Assert.Equal(tier, round.hud.multiplierTexts[0].text);
            }
        }
        Assert.Equal(Color.blue, round.hud.multiplierTexts[0].material.color);
        // The 47th kill at the top tier returns 330 for a base of 10.
        Assert.Equal(330, scene.IncreaseScoreWithMultipliers(10));

        scene.PlayerIsDead();
        // After death a kill scores 0 and is not counted: killCount stays at 47, not 48.
        Assert.Equal(0, scene.IncreaseScoreWithMultipliers(10));
        Assert.Equal("x0", round.hud.multiplierTexts[0].text);
        Assert.Equal(47, scene.killCount);
    }

    [Fact]
    public void J5_EndOfRound() {
        RoundScene round = Round();
        SceneManager scene = round.sceneManager;
        // About 29 seconds pass before two kills, so the survived time is near 29.
        Host.Run(29);
        scene.IncreaseScoreWithMultipliers(10);
        scene.IncreaseScoreWithMultipliers(10);
        GameCenterManager center = Add<GameCenterManager>("center");
        center.debugText = Add<UnityEngine.UI.Text>();
        DroneController drone = Add<DroneController>();
        drone.attackDamage = 500;
        float survived = scene.timeElapsed;
        // 500 damage exceeds the 20 shield plus 100 health, so one hit is lethal.
        round.player.damagePlayer(drone);
        Host.Frame();
        scene.PlayerIsDead();
        // With about 29 seconds survived: 29/6 ≈ 4.83 plus 30/29 ≈ 1.03 gives 5.86, truncated to 5
        // cogs.
        Assert.Equal((int)(survived / 6 + 30 / survived), scene.cogsEarnedThisRound);
        Assert.Equal(Animator.StringToHash("fadeOut"), round.hud.blackFade.GetCurrentAnimatorStateInfo(0).shortNameHash);

        // Roughly 31.6 seconds have elapsed by the time the report is up, so the pattern accepts
        // either 31 or 32.
        Host.Run(2.6f);
        Assert.True(round.hud.postGameReport.gameObject.activeSelf);
        Assert.Matches("^00:3[12]$", round.hud.postGameTimes[0].text);
        Assert.Equal("2", round.hud.postGameKills[0].text);
        Assert.Equal(scene.cogsEarnedThisRound.ToString(), round.hud.postGameCogs[0].text);

        // Ten more seconds let the report finish and the menu load. By then the cogs, base score
        // 60 and zero health have been saved, which the highscore loader reads back.
        Host.Run(10);
        Assert.Equal("60", round.hud.postGameReportScores[0].text);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(scene.cogsEarnedThisRound, PlayerPrefs.GetInt("currency", 0));
        Assert.Equal(60, GameDataManager.INSTANCE.getData().baseScore);
        Assert.Equal(0f, GameDataManager.INSTANCE.getData().healthRemaining);
        HighscoreLoader loader = Add<HighscoreLoader>();
        loader.score1 = Add<UnityEngine.UI.Text>();
        loader.getHighScores();
        Assert.Equal("60", loader.score1.text);
    }

    [Fact]
    public void EndOfRound_ReportTimeIsPadded_AndNoKillsEarnCogsForTimeAlone() {
        RoundScene round = Round();
        Host.Run(15);
        round.sceneManager.PlayerIsDead();
        // Fifteen seconds with no kills give (int)(15/6) = 2 cogs from time alone.
        Assert.Equal(2, round.sceneManager.cogsEarnedThisRound);

        // 125 seconds is 2 minutes 5 seconds, so both fields are zero-padded to "02:05".
        round.sceneManager.timeElapsed = 125;
        round.hud.showPostGameReport();
        Assert.Equal("02:05", round.hud.postGameTimes[0].text);
    }

    [Fact]
    public void J6_HUD() {
        RoundScene round = Round();
        HUDManager hud = round.hud;
        // Shields read as one minus the first argument: 1 - 0.25 = 0.75. Health takes the second
        // value as given, and the third becomes the damage overlay's transparency.
        hud.SetPlayerHUDStats(0.25f, 0.5f, 0.8f);
        Assert.Equal(0.75f, Status(hud.playerShields));
        Assert.Equal(0.5f, Status(hud.playerHealth));
        Assert.Equal(0.8f, hud.damageGUI.GetFloat("_Transparency"));
        hud.SetPlayerHUDColor(true);
        Assert.Equal(Color.red, hud.hud.GetColor("_Color"));
        Assert.True(hud.dangerWarning.activeSelf);
        hud.SetPlayerHUDColor(false);
        Assert.False(hud.dangerWarning.activeSelf);

        hud.multiplierTexts[0].material.color = Color.red;
        // The reset restores full shields, no damage overlay and white multiplier text, undoing
        // the red set just before.
        hud.resetMaterialSettings();
        Assert.Equal(1f, Status(hud.playerShields));
        Assert.Equal(0f, hud.damageGUI.GetFloat("_Transparency"));
        Assert.Equal(Color.white, hud.multiplierTexts[0].material.color);

        hud.pulseMultiplierText();
        // A quarter second in, the pulse is near 1.5 times scale. By 0.75 s it is back to exactly
        // 1.
        Host.Run(0.25f);
        Assert.Equal(1.5f, hud.multiplierTexts[0].rectTransform.localScale.x, 1);
        Host.Run(0.5f);
        Assert.Equal(1f, hud.multiplierTexts[0].rectTransform.localScale.x);

        hud.fadeToBlack();
        Assert.Equal(Animator.StringToHash("fadeOut"), hud.blackFade.GetCurrentAnimatorStateInfo(0).shortNameHash);
        hud.fadeInFromBlack();
        Assert.Equal(Animator.StringToHash("fadeIn"), hud.blackFade.GetCurrentAnimatorStateInfo(0).shortNameHash);
    }

    [Fact]
    public void J7_Player() {
        RoundScene round = Round();
        PlayerManager player = round.player;
        // A fresh round equips a weapon rated 35 and parents it under the weapon spawn location.
        Assert.Equal(35, player.equippedWeaponInstance.damageRating);
        Assert.Same(player.weaponSpawnLocation, player.equippedWeaponInstance.transform.parent);

        DroneController drone = Add<DroneController>();
        drone.attackDamage = 15;
        player.damagePlayer(drone);
        Host.Frame();
        // 15 of the 20 shield points leave 0.25. The second 15 spends the last 5 and puts 10 into
        // health's 100, giving 0.9.
        Assert.Equal(0.25f, Status(round.hud.playerShields), 3);
        Assert.Equal(1f, Status(round.hud.playerHealth));
        player.damagePlayer(drone);
        Host.Frame();
        Assert.Equal(0f, Status(round.hud.playerShields));
        float hurt = Status(round.hud.playerHealth);
        Assert.Equal(0.9f, hurt, 3);

        // Shields are still empty 3.5 s after the last hit and full one second later. Health is
        // not regenerated with them.
        Host.Run(3.5f);
        Assert.Equal(0f, Status(round.hud.playerShields));
        Host.Run(1);
        Assert.Equal(1f, Status(round.hud.playerShields));
        Assert.Equal(hurt, Status(round.hud.playerHealth));
        player.addHealth(100);
        Host.Frame();
        Assert.Equal(1f, Status(round.hud.playerHealth));

        drone.attackDamage = 110;
        // 110 against full shields and health leaves 10 health, so the player survives. The second
        // 110 is lethal and turns the HUD red.
        player.damagePlayer(drone);
        Host.Frame();
        Assert.False(round.sceneManager.playerDied);
        player.damagePlayer(drone);
        Host.Frame();
        Assert.True(round.sceneManager.playerDied);
        Assert.Equal(Color.red, round.hud.hud.GetColor("_Color"));
    }

    [Fact]
    public void J8_DroneWave() {
        // The traveller moves in this test, so the round reaches the first wave on its own by
        // about 10.5 seconds.
        RoundScene round = Round(true);
        DroneAttackGroupManager wave = round.waves[0];
        bool complete = false;
        wave.OnEncounterComplete.AddListener(() => complete = true);
        Host.Run(10.5f);
        DroneController[] drones = Object.FindObjectsOfType<DroneController>();
        Assert.NotEmpty(drones);
        Assert.All(drones, d => Assert.Contains(wave.eastSpawnLocations, p => p.transform == d.transform.parent));

        int pops = 0;
        float shields = 1;
        // The loop caps at 1800 frames and stops as soon as the encounter reports completion. It
        // counts frames with a visible score pop and records the lowest shield value seen.
        for (int frame = 0; frame < 1800 && !complete; frame++) {
            round.AimAtNearestDrone();
            Host.Frame();
            pops += Object.FindObjectsOfType<ScoreFX>().Count(p => p.scoreFrontText.text != "");
            shields = System.Math.Min(shields, Status(round.hud.playerShields));
        }
        Assert.True(complete);
        Assert.Equal(drones.Length, round.sceneManager.killCount);
        Assert.All(drones, d => Assert.True(d == null));
        Assert.True(pops > 0);
        Assert.True(shields < 1);
        // Completing the wave is expected to leave the traveller at speed 4.85.
        Assert.Equal(4.85f, round.traveller.globalSpeed, 3);
    }

    [Fact]
    public void Wave_SpawnPointsFollowTheHeading_DeathDespawns_NoPointsExitEarly() {
        RoundScene round = Round();
        DroneAttackGroupManager wave = round.waves[0];
        bool complete = false;
        wave.OnEncounterComplete.AddListener(() => complete = true);
        GeoTraveller traveller = round.traveller;
        traveller.currentHeading = new GeoTraveller.CompHeading { xHead = GeoTraveller.XHeading.UNDEFINED, zHead = GeoTraveller.ZHeading.SOUTH };
        wave.spawnAttackers(traveller);
        Host.Run(0.1f);
        DroneController[] drones = Object.FindObjectsOfType<DroneController>();
        Assert.NotEmpty(drones);
        Assert.All(drones, d => Assert.Contains(wave.southSpawnLocations, p => p.transform == d.transform.parent));
        Assert.True(drones[0].GetComponent<Collider>().enabled);
        // The first drone's collider is on at once while at least one other is still off, so
        // drones are enabled one after another.
        Assert.Contains(drones, d => !d.GetComponent<Collider>().enabled);

        round.sceneManager.PlayerIsDead();
        Host.Frame();
        // Death is expected to switch every collider off and keep them off for the next ten
        // seconds.
        Assert.All(drones, d => Assert.False(d.GetComponent<Collider>().enabled));
        Host.Run(10);
        Assert.All(drones, d => Assert.False(d.GetComponent<Collider>().enabled));

        traveller.currentHeading = new GeoTraveller.CompHeading { xHead = GeoTraveller.XHeading.WEST };
        // With no west spawn points the wave spawns nothing. It is still expected to complete
        // between 0.4 and 0.6 seconds, leaving the pinned traveller at 0.
        wave.westSpawnLocations = new GameObject[0];
        wave.spawnAttackers(traveller);
        Host.Run(0.4f);
        Assert.False(complete);
        Host.Run(0.2f);
        Assert.True(complete);
        Assert.Equal(0, traveller.globalSpeed);
    }

    [Fact]
    public void Wave_EachEncounterStartsAfresh_AndSmallWavesAreSpread() {
        RoundScene round = Round();
        DroneAttackGroupManager wave = round.waves[0];
        GameObject red = Host.Prefab(Object.Instantiate(round.dronePrefab));
        red.name = "Red";
        wave.dronePrefabs = new[] { new DroneGroup { drone = round.dronePrefab }, new DroneGroup { drone = red, spawnWeight = 50 } };
        wave.northSpawnLocations = wave.northSpawnLocations.Take(2).ToArray();
        wave.westSpawnLocations = wave.westSpawnLocations.Take(3).ToArray();
        GeoTraveller traveller = round.traveller;
        traveller.currentHeading = new GeoTraveller.CompHeading { zHead = GeoTraveller.ZHeading.NORTH };
        wave.spawnAttackers(traveller);
        // One kill is recorded against the northern encounter, so the west encounters start after
        // a wave with leftover state.
        wave.droneDied(10);

        traveller.currentHeading = new GeoTraveller.CompHeading { xHead = GeoTraveller.XHeading.WEST };
        // Three west points and a minimum of 2 give exactly two drones. The weighted red variant
        // comes first, and only the first drone starts with its collider on.
        wave.minimumSpawn = 2;
        string[] estimates = new string[2];
        for (int encounter = 0; encounter < 2; encounter++) {
            wave.spawnAttackers(traveller);
            Host.Frame();
            DroneController[] drones = wave.westSpawnLocations.Select(p => p.GetComponentInChildren<DroneController>()).Where(d => d != null).ToArray();
            Assert.Equal(new[] { "Red(Clone)", "Drone(Clone)" }, drones.Select(d => d.name));
            Assert.True(drones[0].GetComponent<Collider>().enabled);
            Assert.False(drones[1].GetComponent<Collider>().enabled);
            foreach (DroneController drone in drones) {
                wave.droneDied(10);
                Object.DestroyImmediate(drone.gameObject);
            }
            estimates[encounter] = round.sceneManager.expectedTime.text;
        }
        // Equal time estimates, to one decimal, show the second encounter does not inherit
        // progress from the first.
        Assert.Equal(float.Parse(estimates[0]), float.Parse(estimates[1]), 1);
    }
}
