using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

///This class handles materials, on-screen transitions, and in-game object stats for scene instances.  HUDManager also handles visibility of
///on screen player stats, and provides feedback to the player on player states and bot counts, along with the transition effects into and out
///of scenarios.
///
///Because of the highly-modular nature of Unity, we also need to be able to duplicate the GameObjects necessary to manage player stats and bot stats
///so we will need to create and destroy seperate HUDManager objects.
/// 
///HUDManager is a Monobehaviour which are specifically designed to be duplicateable GameObjects.
public class HUDManager: MonoBehaviour  {
	public GameObject HUDGameObject;

	public Material hud;
	public Material damageGUI;
	public Material playerHealth;
	public Material playerShields;

    public GameObject scoreVisualEffect;

    public Animator blackFade;
    public Animator postGameReport;

    public GameObject dangerWarning;
    
    public Text[] multiplierTexts;
    public Text[] killCounters;
    public Text[] playerScoreTexts;

    public Transform fullScreenPostGameLocation;
    public Transform VRPostGameLocation;

    public Text[] postGameReportScores;
    public Text[] postGameTimes;
    public Text[] postGameKills;
    public Text[] postGameCogs;

    public GameObject sceneTimer;

    public GameObject countdownParent;

    public GameObject endTimer;

    public AnimationCurve[] pulseCurves;

    [HideInInspector]
    public Color currentMultiplierColor;

	#region Player Status and Stats Management
	public void resetMaterialSettings() {
		hud.SetColor("_Color", Color.white);
		playerHealth.SetFloat("_StatusPercent", 1f);
		playerShields.SetFloat("_StatusPercent", 1f);
        
		damageGUI.SetFloat("_Transparency", 0f);
        // SceneManager here is a project class with an instance, not Unity's scene manager.
        currentMultiplierColor = SceneManager.instance.x1MultiplierColor;

        // Only the first multiplier text is recoloured.
        multiplierTexts[0].material.color = currentMultiplierColor; //Reset the active multiplier to our default color
	}
	
	public void SetPlayerHUDStats(float shields, float health, float damageOverlay) {
		// The shader value is inverted, so full shields (1) set _StatusPercent to 0.
		playerShields.SetFloat("_StatusPercent", 1f-shields);
		playerHealth.SetFloat("_StatusPercent", 1f-health);

		damageGUI.SetFloat("_Transparency",damageOverlay);
	}

	public void SetPlayerHUDColor(bool inDanger) {
		if (inDanger) {
			hud.SetColor("_Color", Color.red);
            dangerWarning.SetActive(true);
		} else {
			hud.SetColor("_Color", Color.white);
            dangerWarning.SetActive(false);
        }
	}

    public float evalCurve(AnimationCurve curveToEval, float time) {
        return curveToEval.Evaluate(time);
    }

    public void pulseMultiplierText() {
        StartCoroutine(pulseText(multiplierTexts, pulseCurves[0]));
    }

    IEnumerator pulseText(Text[] textToPulse, AnimationCurve pulseCurve) {
        float startTime = Time.time;
        float elapsedTime = 0.0f;

        // Curve keys must be non-empty, or indexing the last key throws.
        while (elapsedTime < pulseCurve.keys[pulseCurve.length-1].time) { //Until we exceed the length of the curve
            elapsedTime = Time.time - startTime;
            // Clamping to the last key means the final frame shows the curve's end value exactly.
            if (elapsedTime > pulseCurve.keys[pulseCurve.length - 1].time) {
                elapsedTime = pulseCurve.keys[pulseCurve.length - 1].time; //If we're supposed to complete this action now, dont exceed our time
            }

            float scaleMultiplier = pulseCurve.Evaluate(elapsedTime); //Evaluate the time on our curve

            for(int x=0;x<textToPulse.Length; x++) {
                textToPulse[x].rectTransform.localScale = new Vector3(scaleMultiplier, scaleMultiplier, scaleMultiplier); /*ScaleMultiplier should always increase
                                                                                                                           * on a curve for a pulse effect*/
            }
            

            yield return new WaitForEndOfFrame(); 
        }
    }


    #endregion

    public void showPostGameReport() {
        //Check camera mode and set the object scale as necessary
        switch (CameraModeManager.cameraMode) {
            case CameraModeManager.CameraMode.Swipe:
                postGameReport.gameObject.transform.localScale = fullScreenPostGameLocation.localScale;
                break;
            case CameraModeManager.CameraMode.Cardboard:
                postGameReport.gameObject.transform.localScale = VRPostGameLocation.localScale;
                break;
            default:
                postGameReport.gameObject.transform.localScale = fullScreenPostGameLocation.localScale;
                break;
        }

        //Update Run Times
        for (int x = 0; x < postGameTimes.Length; x++) {
            // Minutes are padded to two digits, e.g. 125 s gives "02:05"; a round of 100 minutes
            // or more shows three digits.
            string minuteString = (int)SceneManager.instance.timeElapsed / 60 <= 9 ? '0' + ((int)SceneManager.instance.timeElapsed / 60).ToString() : ((int)SceneManager.instance.timeElapsed / 60).ToString();
            string secondString = (int)SceneManager.instance.timeElapsed % 60 <= 9 ? '0' + ((int)SceneManager.instance.timeElapsed % 60).ToString() : ((int)SceneManager.instance.timeElapsed % 60).ToString();
            postGameTimes[x].text = minuteString + ":" + secondString;
        }

        //Update Bots Killed
        for (int x = 0; x < postGameKills.Length; x++) {
            postGameKills[x].text = SceneManager.instance.killCount.ToString();
        }

        //Update Revenue Earned
        for(int x=0; x < postGameCogs.Length; x++) {
            postGameCogs[x].text = SceneManager.instance.cogsEarnedThisRound.ToString();
        }

        //Show the PostGameReport
        postGameReport.gameObject.SetActive(true);

        //Animate in
        postGameReport.CrossFade("AnimateIn", 0.0f);

        //Start the point count display
        StartCoroutine(textCounter(postGameReportScores, playerScoreTexts[0].text));
    }

    IEnumerator textCounter(Text[] displayTexts, string score) {
        string displayText = string.Empty;

        for(int x=0; x < score.Length; x++) { //For each place in the total score
            // Works from the least significant digit; e.g. "42" shows 0..2, then 02..42.
            string tmpString = string.Empty + score[score.Length - 1 - x]; //Take the last char in the string (x most significant digit)
            // Any non-digit character, such as a minus sign or a separator, makes int.Parse throw.
            int tmpInt = int.Parse(tmpString);
            for(int y = 0; y < tmpInt+1; y++) { //Cycle up from 0 to the targetNumber at place x
                for (int z = 0; z < displayTexts.Length; z++) { //One of these for each type of textDisplay
                    displayTexts[z].text = y.ToString() + displayText;
                }
                yield return new WaitForEndOfFrame();
            }
            displayText = tmpString + displayText; //Concatenate on the next character
        }
    }

    public void fadeToBlack() { //As the name implies
        blackFade.CrossFade("fadeOut", 0.0f);
    }

    public void fadeInFromBlack() { //As the name implies
        blackFade.CrossFade("fadeIn", 0.0f);
    }
}
