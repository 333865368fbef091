/*
 * Drives a floating score popup. init fills the score and multiplier texts and schedules
 * destruction two seconds later, and Update fades all texts each frame using alphaCurve sampled at
 * seconds since spawn. HealthFXInit only stamps the spawn time and sets healthFX, which skips the
 * per-frame recolouring.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreFX : MonoBehaviour {
    public float scaleMultiplier = 0.05f;
    public Text multiplierFrontText;
    public Text multiplierBackText;
    public Text scoreFrontText;
    public Text scoreBackText;

    public Color textColor;

    public AnimationCurve alphaCurve;


    private string multiplierText = "x";
    private string scoreText = "+";
    private bool healthFX = false;
    private bool isAlive = true;

    private float spawnTime;

    private Color compiledColor;
    private Color backingColor;
    private Color multiplierWhite;

    public void HealthFXInit()
    {
        spawnTime = Time.time;
        healthFX = true;
    }

    public void init(Vector3 position, int score)
    {
        spawnTime = Time.time;

        // The score text takes the HUD's current multiplier colour when the popup spawns and keeps
        // it even if the multiplier changes later.
        textColor = SceneManager.instance.hudManager.currentMultiplierColor;

        string formattedScore = score.ToString();

        scoreFrontText.text = formattedScore;
        scoreBackText.text = formattedScore;

        int multiplierValue = SceneManager.instance.getScoreMultiplier();

        // A multiplier of 1 or less shows no multiplier text; for example, 3 shows "X3" and 1
        // shows nothing.
        if (multiplierValue > 1)
        {
            multiplierFrontText.text = ("X" + multiplierValue);
            multiplierBackText.text = ("X" + multiplierValue);
        }
        else
        {
            multiplierFrontText.text = string.Empty;
            multiplierBackText.text = string.Empty;
        }

        Invoke("deathTimeout", 2);

    }

    void Update()
    {
        if(isAlive)
        {
            // The curve's x-axis is seconds since spawn, so after init, curve keys past 2 are
            // never reached before deathTimeout destroys the popup.
            float currentAlphaState = alphaCurve.Evaluate((Time.time - spawnTime));

            if (!healthFX)
            {

                compiledColor = new Color(textColor.r, textColor.g, textColor.b, currentAlphaState);
                backingColor = new Color(0, 0, 0, currentAlphaState);
                multiplierWhite = new Color(255, 255, 255, currentAlphaState);

                if (multiplierFrontText != null)
                    multiplierFrontText.color = multiplierWhite;

                if (multiplierBackText != null)
                    multiplierBackText.color = backingColor;

                if (scoreFrontText != null)
                    scoreFrontText.color = compiledColor;

                if(scoreBackText != null)
                    scoreBackText.color = backingColor;
                
            }
        }
    }

    void deathTimeout()
    {
        isAlive = false;
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }
}
