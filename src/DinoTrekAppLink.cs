/*
 * Turns repeated hits into a damage meter. onHit, which matches the message name Raycaster sends
 * by default, adds damage and restarts the degredationDelay timer; once that delay passes with no
 * hits, damage drains by 0.5 each frame. The bar shader shows the remaining share, and reaching
 * 100 opens a fixed URL and resets the damage.
 */
using UnityEngine;
using System.Collections;

public class DinoTrekAppLink : MonoBehaviour {
    public GameObject progressBar;
    public float degredationDelay;
    public float damageModifier = 1f;


    private float regenerationAmount = .5f;
    private int progress;
    private bool regenerating = false;
    private float damageTaken;
    private float damageDelta = 0;

	// Update is called once per frame
	void Update () {
	    if(regenerating)
        {
            damageDelta -= regenerationAmount;
        }

        damageTaken += damageDelta;

        if(damageTaken < 0)
        {
            damageTaken = 0;
        }

        damageDelta = 0;


        progressBar.GetComponent<Renderer>().material.SetFloat("_StatusPercent", (1 - (damageTaken / 100.0f)));

        if (damageTaken >= 100)
        {
            Application.OpenURL("https://itunes.apple.com/us/app/dinotrek-vr-experience/id1018497986?ls=1&mt=8");
            damageTaken = 0;
        }
    }

    void onHit()
    {
        StopCoroutine("regenerationTimeout");
        Debug.Log("Registering hit");
        regenerating = false;
        // With damageModifier 1, each hit adds 1.5, so 67 hits carry damage from 0 to 100.5 and
        // trigger the link.
        damageDelta += damageModifier + regenerationAmount;
        StartCoroutine("regenerationTimeout");
    }

    IEnumerator regenerationTimeout()
    {
        yield return new WaitForSeconds(degredationDelay);
        regenerating = true;
    }
}
