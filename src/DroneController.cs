using UnityEngine;

/// <summary>
/// A drone of an attack wave. Its DroneAttackGroupManager spawns it and orders its attacks; the
/// player's gaze wears its health down, and its death is scored through the manager.
/// </summary>
public class DroneController : MonoBehaviour {
    public Renderer[] skinableElements;
    public GameObject[] rootElements;
    public float totalHealth = 100f;
    public int score = 10;
    [Tooltip("Seconds between automatic attacks at attack speed 1.")]
    public float attackDelay = 5f;
    public float attackDamage = 1f;
    public AudioClip laughSound;
    public AudioClip deathSound;

    [HideInInspector]
    public bool isAnimating;

    private DroneAttackGroupManager droneManager;
    private float currentHealth;
    private float attackSpeed = 1f;
    private float damageMult = 1f;

    void Awake() {
        currentHealth = totalHealth;
    }

    public void registerDroneManager(GameObject manager) {
        droneManager = manager.GetComponent<DroneAttackGroupManager>();
    }

    public void spawn() {
        for (int i = 0; i < rootElements.Length; i++) {
            rootElements[i].SetActive(true);
        }
        GetComponent<Collider>().enabled = true;
    }

    /// <summary>
    /// Attacks, then attacks again after attackDelay divided by the attack speed, for as long as the
    /// drone lives.
    /// </summary>
    public void autoAttack() {
        if (checkIsAlive()) {
            attack();
            Invoke("autoAttack", attackDelay / attackSpeed);
        }
    }

    public void attack() {
        if (checkIsAlive()) {
            SceneManager.instance.player.damagePlayer(this);
            GetComponent<Animator>().Play("Attack");
        }
    }

    public void multAttackSpeed(float mult) {
        attackSpeed *= mult;
    }

    public void multDamage(float mult) {
        damageMult *= mult;
    }

    public float getAttackRating() {
        return attackDamage * damageMult;
    }

    public void StopAttacking() {
        CancelInvoke("autoAttack");
        CancelInvoke("attack");
        CancelInvoke("spawn");
    }

    public void despawn(AudioClip clip) {
        AudioManager.instance.play(clip, "drone", false);
        StopAttacking();
        for (int i = 0; i < rootElements.Length; i++) {
            rootElements[i].SetActive(false);
        }
        GetComponent<Collider>().enabled = false;
    }

    public bool checkIsAlive() {
        return currentHealth > 0;
    }

    /// <summary>
    /// Sent every frame the gaze is on the drone: it takes the equipped weapon's damage rating per
    /// second.
    /// </summary>
    void onHit() {
        if (!checkIsAlive()) {
            return;
        }
        currentHealth -= SceneManager.instance.player.equippedWeaponInstance.damageRating * Time.deltaTime;
        if (!checkIsAlive()) {
            int scored = droneManager.droneDied(score);
            GameObject scoreEffect = (GameObject)Instantiate(SceneManager.instance.scoreVisualEffect, transform.position, transform.rotation);
            scoreEffect.GetComponent<ScoreFX>().init(transform.position, scored);
            despawn(deathSound);
            Destroy(gameObject);
        }
    }
}
