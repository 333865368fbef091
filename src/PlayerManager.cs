/*
 * Tracks player damage in two layers, a regenerating shield over health. damagePlayer queues the
 * attacker's rating into damageDelta and restarts the damage flash and the regeneration timer.
 * Update applies the queued amount each frame to the shield, spilling any overflow into health,
 * then updates the HUD and signals death once. After regenerationDelay seconds without a hit, the
 * shield is raised and drains by regenerationAmount per frame.
 */
using UnityEngine;
using System.Collections;

public class PlayerManager : MonoBehaviour {
	public GeoTraveller playerTraveller;

	public Transform weaponSpawnLocation;
	public float totalPlayerHealth = 100;
	public float totalShieldHealth = 20;

	public float currentHealth { get; private set; }

	public float regenerationDelay = 4f;
	float regenerationAmount = 1f;

	bool shieldsUp = true;

	float damageFlashCount;

	bool playerDied;

	float damageTaken;
	float trueDamageTaken;

	public WeaponManager equippedWeaponPrefab { get; private set; }
	public WeaponManager equippedWeaponInstance { get; private set; }

	float damageDelta;
	
	bool regenerating;

	bool inDanger;

	void Start () {
		// Needs GameDataManager.INSTANCE to exist already; unlike Pathfinder, this does not create
		// it.
		equippedWeaponPrefab = GameDataManager.INSTANCE.GetCurrentWeaponPrefab();
		equippedWeaponInstance = ((GameObject)Instantiate(equippedWeaponPrefab.gameObject, weaponSpawnLocation.position, weaponSpawnLocation.rotation)).GetComponent<WeaponManager>();
		equippedWeaponInstance.transform.SetParent(weaponSpawnLocation.transform);
		equippedWeaponInstance.setDamageMultiplier(1);
	}

	public void ActivateWeapon() {
		equippedWeaponInstance.ActivateWeapon();
	}

	public void addHealth(float amount) {
		// Heals only health damage; shield damage is left to regeneration.
		trueDamageTaken -= amount;
		
		if (trueDamageTaken < 0) {
			trueDamageTaken = 0;
		}
		
	}

	public void setPlayerDamageMult(float amount) {
		equippedWeaponInstance.setDamageMultiplier(amount);
	}

	public void damagePlayer(DroneController attacker) {
		regenerating = false;

		// Restarting the timer means each new hit postpones shield regeneration by the full delay.
		StopCoroutine("regenerationTimeout");

		damageDelta += attacker.getAttackRating();

		StopCoroutine("damageFlash");
		StartCoroutine("damageFlash");

		StartCoroutine("regenerationTimeout");
	}

	void Update() {
		if(shieldsUp) {
			if (regenerating) {
				damageDelta -= regenerationAmount;
			}
			
			damageTaken += damageDelta;
			
			if (damageTaken < 0) {
				damageTaken = 0;
			}
			
			if(damageTaken == 0) {
				regenerating = false;
			}
			
			if(damageTaken > totalShieldHealth) {
				// Only the overflow past the shield goes on to health below.
				damageDelta = damageTaken - totalShieldHealth;
				damageTaken = totalShieldHealth;
				shieldsUp = false;
			}
		}
		
		// Health damage is clamped to 0 through totalPlayerHealth and never regenerates here; only
		// addHealth lowers it.
		if(!shieldsUp) {
			trueDamageTaken += damageDelta;
			
			if(trueDamageTaken < 0) {
				trueDamageTaken = 0;
			}

			if(trueDamageTaken > totalPlayerHealth) {
				trueDamageTaken = totalPlayerHealth;
			}
		}
		
		// Clearing the queue makes each queued hit count once.
		damageDelta = 0;

		currentHealth = totalPlayerHealth - trueDamageTaken;

		// playerDied keeps PlayerIsDead from being called again on later frames.
		if (trueDamageTaken / totalPlayerHealth >= 1 && !playerDied) {
			playerDied = true;
			Debug.Log("I SHOULD BE DEAD");
			SceneManager.instance.PlayerIsDead();

		}


		// At exactly 0.75 neither branch runs, so the HUD color stays as last set.
		if (trueDamageTaken / totalPlayerHealth > 0.75f) {
			SceneManager.instance.hudManager.SetPlayerHUDColor(true);
		}
		else if(trueDamageTaken / totalPlayerHealth < 0.75f) {
			SceneManager.instance.hudManager.SetPlayerHUDColor(false);
		}

		SceneManager.instance.hudManager.SetPlayerHUDStats(
			damageTaken / totalShieldHealth,
			trueDamageTaken / totalPlayerHealth,
			damageFlashCount
		);
	}

	IEnumerator regenerationTimeout() {
		yield return new WaitForSeconds(regenerationDelay);
		
		shieldsUp = true;
		
		regenerating = true;
	}

	IEnumerator damageFlash() {
		damageFlashCount = 1;

		// The flash starts at 1 and drops 0.05 every 0.1 seconds down to the health-damage ratio.
		// At 0.5 that takes about a second.
		while(damageFlashCount > trueDamageTaken / totalPlayerHealth) {
			damageFlashCount -= 0.05f;
			yield return new WaitForSeconds(0.1f);
		}

		damageFlashCount = (trueDamageTaken / totalPlayerHealth);
	}
}
