/*
 * Drives one scripted round: it builds a RoundScene, hooks a numbered printout onto each wave's
 * encounter start, wakes the scene, then advances host frames until the loaded level is MainMenu.
 * Each frame it first aims the gaze, then runs the frame, then prints every ScoreFX it has not yet
 * seen and the first frame the player counts as dead. After the loop it prints the post-game
 * report labels and the saved currency.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays one round: for the first 60 seconds the gaze follows the nearest living drone, then it looks
/// away and the drones win.
/// </summary>
static class Program {
    static int Main() {
        RoundScene round = new RoundScene();
        int waveCount = 0;
        foreach (DroneAttackGroupManager wave in round.waves) {
            Vector3 at = wave.transform.position;
            // The counter is bumped when the event fires, so wave numbers follow the order
            // encounters start, not the order of the list.
            wave.OnEncounterStart.AddListener(() => Console.WriteLine("Wave " + ++waveCount + " at " + at));
        }
        round.Start();

        HashSet<ScoreFX> shown = new HashSet<ScoreFX>();
        bool died = false;
        while (Application.loadedLevelName != "MainMenu") {
            if (Time.time < 60f) {
                round.AimAtNearestDrone();
            } else {
                round.gaze.transform.rotation = Quaternion.LookRotation(Vector3.up);
            }

            Host.Frame();

            foreach (ScoreFX pop in UnityEngine.Object.FindObjectsOfType<ScoreFX>()) {
                // Add is false for an effect already printed, so each effect prints once though it
                // stays in the scene for several frames.
                if (shown.Add(pop)) {
                    Console.WriteLine("Kill " + round.sceneManager.killCount + ": +" + pop.scoreFrontText.text + " " + pop.multiplierFrontText.text);
                }
            }
            if (round.sceneManager.playerDied && !died) {
                died = true;
                Console.WriteLine("Player died at " + Time.time.ToString("F1") + " s");
            }
        }

        Console.WriteLine("Kills: " + round.hud.postGameKills[0].text);
        Console.WriteLine("Score: " + round.hud.postGameReportScores[0].text);
        Console.WriteLine("Time: " + round.hud.postGameTimes[0].text);
        Console.WriteLine("Cogs earned: " + round.hud.postGameCogs[0].text);
        Console.WriteLine("Cogs saved: " + GameDataManager.INSTANCE.checkCurrency());
        Console.WriteLine("Level loaded: " + Application.loadedLevelName);
        return 0;
    }
}
