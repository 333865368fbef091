/*
 * Runs one play session. It tracks elapsed time against a difficulty curve whose key times are
 * treated as minutes, repeats that curve in cycles and raises a difficulty level after each cycle.
 * It scales score and incoming damage from those values, and at death it saves results and returns
 * to the main menu. Each frame, Update turns elapsed time into a position in the current cycle,
 * which IncreaseScoreWithMultipliers, evaluatePlayerSkill and the health-spawn flag all read.
 * Kills drive a tiered score multiplier shown on the HUD. Other scripts reach the manager through
 * the static instance that Awake sets.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SceneManager : MonoBehaviour {

    /// <summary>
    /// Set by the first SceneManager to wake; later copies destroy their GameObject in Awake.
    /// </summary>
    public static SceneManager instance { get; private set; }
    public PlayerManager player;
    [HideInInspector]
    public int difficultyLevel = 1;
    [HideInInspector]
    public bool playerDied = false;

    public bool isPaused;

        //float values
    public float difficulty { get; private set; }
    private float startTime;
    public float timeElapsed;
    /// <summary>
    /// Minutes into the current difficulty cycle, from 0 up to the last key time of
    /// difficultyCurve; Update recomputes it every frame.
    /// </summary>
    private float fixedTime;
    /// <summary>
    /// Guards endGame so that it is started at most once per scene.
    /// </summary>
    private bool endedGame = false;
    public AnimationCurve difficultyCurve;
    private float difficultyMaxValue;
    [HideInInspector]
    public float averagePlayerSkill;
    /// <summary>
    /// Running sum and count of evaluated values, used to keep averagePlayerSkill as their mean.
    /// </summary>
    private float rawSumEvalTTC;
    private int numberOfEncounters;
    //bool values
    public bool shouldSpawnHealth;
    public GameObject driver;

    private bool pathInProgress;

    public Cardboard cardboardComponent;
    public Camera mainCardboardCamera;
    public Camera flareRenderer;

    public bool overrideCameraMode = false;
    public CameraModeManager.CameraMode cameraModeOverride;

    public HUDManager hudManager;

    /// <summary>
    /// Set by the kill-count tiers in calculateMultiplier, and forced to 0 when a kill is scored
    /// after the player has died.
    /// </summary>
    private int scoreMultiplier = 1;
    private int multiplierTier = 1;

    public GameObject scoreVisualEffect;

    public int killCount;
    private int playerScore;
    private int recentKillCount;

    [HideInInspector]
    public int cogsEarnedThisRound;

    public Color x1MultiplierColor;
    public Color x2MultiplierColor;
    public Color x4MultiplierColor;
    public Color x8MultiplierColor;
    public Color x16MultiplierColor;
    public Color x32MultiplierColor;
    

        //Debug Components
    public Text difficultyDebug;
    public Text expectedTime;
    public Text actualTime;
    public Text average;
    public Text recent;
    public Text raw;

	void Awake () {
        //If no instance, then set the current instance to this
        if (instance == null) {
            instance = this;
        } else {//Else make sure we delete the copies
            // DestroyImmediate removes the duplicate's GameObject at once, so only the first
            // manager keeps running.
            DestroyImmediate(this.gameObject);
        }

        if (GameDataManager.INSTANCE == null) {
            GameDataManager.makeInstance();
        }
    }

	void Start () {
        //Start keeping track of how long we've been alive for
        startTime = Time.time;
        //Get the maximum value allowable in our difficult curve
        difficultyMaxValue = difficultyCurve.keys[difficultyCurve.length - 1].value;
        //After every full run of the difficulty curve, raise the difficulty by one
        Invoke("raiseDifficultyLevel", difficultyCurve.keys[difficultyCurve.length - 1].time * 60);

        hudManager.fadeInFromBlack();
 
        // Analytics Stuff
        if(UnityAnalyticsManager.ins != null){
            UnityAnalyticsManager.ins.GameStart (CameraModeManager.cameraMode == CameraModeManager.CameraMode.Cardboard);
        }

        // Any mode other than Cardboard, including ones not listed, gets the swipe setup.
        switch (CameraModeManager.cameraMode) {
        case CameraModeManager.CameraMode.Swipe:
        default:
            SetupSwipeCamera();
            break;
        case CameraModeManager.CameraMode.Cardboard:
            SetupCardboardCamera();
            break;
        }

        // A stereoEffect of -1 is treated as unset and gives a stereo multiplier of 0.
        if(CameraModeManager.stereoEffect != -1) {
            mainCardboardCamera.GetComponent<StereoController>().stereoMultiplier = CameraModeManager.stereoEffect;
        } else {
            mainCardboardCamera.GetComponent<StereoController>().stereoMultiplier = 0f;
        }

        hudManager.resetMaterialSettings();
    }

    /// <summary>
    /// Samples difficultyCurve at the given time, which Update passes as minutes into the current
    /// cycle.
    /// </summary>
    private float evalCurve(AnimationCurve curve, float time) {
        return difficultyCurve.Evaluate(time);
    }
    /// <summary>
    /// Setups the cardboard camera.
    /// </summary>
    private void SetupCardboardCamera() {
        cardboardComponent.VRModeEnabled = true;
        mainCardboardCamera.fieldOfView = 100;
        flareRenderer.enabled = false;
        hudManager.HUDGameObject.transform.localScale = new Vector3 (1.83874f, 1.83874f, 1.83874f);
    }

    /// <summary>
    /// Setups the swipe camera.
    /// </summary>
    private void SetupSwipeCamera() {
        cardboardComponent.VRModeEnabled = false;
        mainCardboardCamera.fieldOfView = 75;
        flareRenderer.enabled = true;
        hudManager.HUDGameObject.transform.localScale = new Vector3 (2.5359f, 2.5359f, 2.5359f);
    }

    /// <summary>
    /// Signals the game over UI.
    /// </summary>
    public void PlayerIsDead() {
        playerDied = true;
       
        // Repeated death calls still set playerDied but start the end-of-game coroutine only once.
        if (!endedGame) {
            endedGame = true;
            StartCoroutine("endGame");
        }
    }
    
    public void AddCogs(int amount) {
        GameDataManager.INSTANCE.addCogs(amount);
    }

    public void setCogText(Text text) {
        text.text = GameDataManager.INSTANCE.checkCurrency().ToString();
    }

	void Update () {

        // HUD counters are rewritten from the current totals every frame.
        foreach(Text counter in hudManager.killCounters) {
            counter.text = killCount.ToString();
        }
        foreach(Text scoreText in hudManager.playerScoreTexts) {
            scoreText.text = playerScore.ToString();
        }


        timeElapsed = Time.time - startTime;
        // Computed from the previous frame's fixedTime, before it is updated below, so the two
        // sums compare the last frame with this one.
        float cycleFraction = fixedTime / difficultyCurve.keys[difficultyCurve.length - 1].time;
        // Elapsed seconds become minutes and wrap by the last key time: with a last key at 3 and
        // 200 seconds elapsed, fixedTime is 3.33 % 3 = 0.33.
        fixedTime = ((timeElapsed / 60) % difficultyCurve.keys[difficultyCurve.length - 1].time);

        // Fires on the frame the sum reaches a multiple of 30: exactly, or by wrapping past one
        // since the previous frame.
        float lastSum = ((Time.time - timeElapsed) + (cycleFraction * 30)) % 30;
        // Time.time - timeElapsed equals startTime. With startTime 10, a cycle fraction of 0.65
        // gives 29.5, and a next-frame fraction of 0.68 gives 30.4 % 30 = 0.4, which is smaller,
        // so the flag is set. The flag is only ever set here, not cleared.
        if (lastSum == 0 || ((Time.time - timeElapsed) + (fixedTime / difficultyCurve.keys[difficultyCurve.length - 1].time * 30)) % 30 < lastSum) {
            shouldSpawnHealth = true;
        }

        // difficulty follows the curve within the current cycle and returns to the curve's first
        // key value when fixedTime wraps.
        difficulty = evalCurve(difficultyCurve, fixedTime);
	}

    /// <summary>
    /// Runs once per full curve cycle through Invoke, and each call schedules the next, so the
    /// level rises by one every cycle.
    /// </summary>
    private void raiseDifficultyLevel() {
        difficultyLevel++;

        Debug.Log("DifficultyRaised");

        difficultyDebug.text = difficultyLevel.ToString();

        Invoke("raiseDifficultyLevel", difficultyCurve.keys[difficultyCurve.length - 1].time * 60);
    }

    public void pause() {
        isPaused = !isPaused;
    }

    public void timeDebug(float actTime, float expTime) {
        expectedTime.text = expTime.ToString();
        actualTime.text = actTime.ToString();
    }

    /// <summary>
    /// Keeps a running mean of the values passed in, so inputs 2 and 4 give averagePlayerSkill 3.
    /// Each call also adds speed to the player for good and resets the damage multiplier.
    /// </summary>
    public void evaluatePlayerSkill(float evaluatedTTC) {
        numberOfEncounters++;
        rawSumEvalTTC += evaluatedTTC;
        averagePlayerSkill = rawSumEvalTTC / numberOfEncounters;

        //Since we've passed an encounter that didn't kill us, increase our speed little by little
        player.playerTraveller.globalSpeed += 0.85f;

        //And increase incoming damage
        float cycleFraction = fixedTime / difficultyCurve.keys[difficultyCurve.length - 1].time;
        // Damage scales with progress through the cycle plus completed levels: halfway through a
        // cycle at level 2 gives 1 + 0.5 + 1 = 2.5.
        player.setPlayerDamageMult(1 + (cycleFraction + (difficultyLevel - 1)));

        average.text = averagePlayerSkill.ToString();
        recent.text = evaluatedTTC.ToString();
        raw.text = rawSumEvalTTC.ToString();
    }

    public int IncreaseScoreWithMultipliers(int score) {

        // The kill is counted first, so the multiplier tier this kill reaches already applies to
        // its own score.
        if(!playerDied) {
            incrKillCount();

            // The bonus factor is truncated to int after scaling: score 10 with multiplier 2,
            // difficulty 0.5 and level 1 gives 10*2 + 10*(int)4 = 60.
            int scoreToAdd = score * scoreMultiplier + (score * (int)(difficulty * 8 + (difficultyLevel - 1) * 8));
            increaseScore(scoreToAdd);

            return scoreToAdd;
        } else {
            // After death, kills are no longer counted and the multiplier texts show x0.
            scoreMultiplier = 0;
            foreach(Text text in hudManager.multiplierTexts) {
                text.text = "x0";
            }
            return 0;
        }
        
    }

    public int getScoreMultiplier() {
        return scoreMultiplier;
    }

    private void calculateMultiplier() {
        // Stops the running pulse on hudManager before a new one is started below.
        hudManager.StopAllCoroutines();
        // killCount is at least 1 here because incrKillCount increments it before calling. Counts
        // above 45 fall to default and keep the x32 values already set.
        switch (killCount) {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                scoreMultiplier = 1;
                hudManager.currentMultiplierColor = x1MultiplierColor;
                foreach (Text text in hudManager.multiplierTexts) {
                    text.text = "x1";
                }
                break;

            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
                scoreMultiplier = 2;
                hudManager.currentMultiplierColor = x2MultiplierColor;
                foreach (Text text in hudManager.multiplierTexts) {
                    text.text = "x2";
                }
                break;

            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
                scoreMultiplier = 4;
                hudManager.currentMultiplierColor = x4MultiplierColor;
                foreach (Text text in hudManager.multiplierTexts) {
                    text.text = "x4";
                }
                break;

            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 27:
            case 28:
            case 29:
                scoreMultiplier = 8;
                hudManager.currentMultiplierColor = x8MultiplierColor;
                foreach (Text text in hudManager.multiplierTexts) {
                    text.text = "x8";
                }
                break;

            case 30:
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 36:
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 44:
                scoreMultiplier = 16;
                hudManager.currentMultiplierColor = x16MultiplierColor;
                foreach (Text text in hudManager.multiplierTexts) {
                    text.text = "x16!";
                }
                break;

            case 45:
                scoreMultiplier = 32;
                hudManager.currentMultiplierColor = x32MultiplierColor;
                foreach (Text text in hudManager.multiplierTexts) {
                    text.text = "x32!!!";
                }
                break;

            default:
                break;
        }
        // The tier colour goes onto the first multiplier text's material and the pulse restarts;
        // past 45 kills the x32 colour is applied again on each kill.
        hudManager.multiplierTexts[0].material.color = hudManager.currentMultiplierColor;
        hudManager.StartCoroutine("pulseMultiplierText");

    }

    private void incrKillCount() {
        killCount += 1;
        calculateMultiplier();
    }

    private void increaseScore(int score) {
        playerScore += score;
    }

    private IEnumerator endGame() {
        // Negative health is clamped to 0 before it is saved.
        float healthRem = player.currentHealth;
        if (healthRem < 0) {
            healthRem = 0;
        }
        // playerScore / killCount is integer division before the result is divided by seconds. For
        // example, 120 seconds, 6000 points and 20 kills give 20 + 300 / 120 = 22.5, stored as 22.
        // With no kills the divisor becomes 1.
        cogsEarnedThisRound = (int)(timeElapsed/6 + (playerScore/(killCount > 0 ? killCount : 1))/timeElapsed);
        hudManager.fadeToBlack();
        // Waits 2.5 seconds after the fade starts, then shows the report for ten seconds before
        // anything is saved.
        yield return new WaitForSeconds(2.5f);
        hudManager.showPostGameReport();
        yield return new WaitForSeconds(10);
        // Cogs are added and saved only after both waits, so leaving the scene earlier ends the
        // coroutine before any save.
        GameDataManager.INSTANCE.addCogs(cogsEarnedThisRound);
        GameDataManager.INSTANCE.saveCogs();
        GameDataManager.INSTANCE.saveGameData(playerScore, killCount, timeElapsed, healthRem);
        if(GameCenterManager.instance != null){
            GameCenterManager.instance.SaveScore(playerScore);
        }
        GameDataManager.INSTANCE.debugData();
        hudManager.resetMaterialSettings();
        // Unused assets are released before the main menu loads.
        Resources.UnloadUnusedAssets();
        Application.LoadLevel("MainMenu");
    }
}
