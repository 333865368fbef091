/*
 * Accumulates hits into a damage total shown through the material's "_StatusPercent" value and
 * loads levelToLoad once damage reaches 100. Each onHit adds damageModifier plus
 * regenerationAmount and restarts the timer. After degredationDelay seconds without a hit, Update
 * removes regenerationAmount per frame until damage is zero.
 */
using UnityEngine; using System.Collections; public class LevelLoadProgressBar : MonoBehaviour { public GameObject progressBar; public float degredationDelay; public string levelToLoad = "VR_MainMenu"; public float damageModifier = 1f; float regenerationAmount = 1f; int progress; bool regenerating; float damageTaken; float damageDelta; private void Update(){ if (regenerating) { damageDelta -= regenerationAmount; } damageTaken += damageDelta; if (damageTaken < 0) {
damageTaken = 0;
}
damageDelta = 0;

// For example, 25 damage shows 0.75, and 100 shows 0.
progressBar.GetComponent<Renderer>().material.SetFloat("_StatusPercent", 1.0f - damageTaken / 100);

if (damageTaken >= 100) {
	Debug.Log("DONE!");
	Application.LoadLevel (levelToLoad);
}
}

private void onHit() {
StopCoroutine("regenerationTimeout");

regenerating = false;

damageDelta += damageModifier + regenerationAmount;

StartCoroutine("regenerationTimeout");
}

private IEnumerator regenerationTimeout() {
yield return new WaitForSeconds(degredationDelay);

regenerating = true;
}
}
