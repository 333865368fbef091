/*
 * Charges a gaze-aimed weapon. Each frame, Update casts forward, and while the ray rests on an
 * object tagged "enemy", activationAmount rises toward 1, faster the farther away the enemy is; it
 * drains once the ray leaves. Listeners get the level each frame through OnUpdateWeapon, every ray
 * hit through OnRayHit, and activation, charge and deactivation through UnityEvents. Damage is the
 * base rating times a multiplier set from outside.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

[System.Serializable]
public class WeaponManager : MonoBehaviour {
	public enum DamageType{ BALLISTIC, ENERGY, FIRE, PLASMA, HOLY, DEMONIC };
	public enum WeaponBehavior{ SINGLECAST, MULTICAST, BOUNCE, TARGET, PROJECTILE };

	//Variables (public)
	public DamageType damageType;
	[Tooltip("Percent Completion per Second")] public float activationSpeed = 50;
	public WeaponBehavior[] weaponBehaviours;
	public GameObject weaponGFX;
	public AudioSource[] weaponSFX;

	[HideInInspector] public float damageRating;
	private float damageMult;
	[Tooltip("Standard Damage rating is 35.")] public float baseDamageRating;
	public int maxBounceCount;

	//Functions (public)
	public void AddTarget(GameObject target){
		if(!listOfTargets.Contains(target))
			listOfTargets.Add (target);
	}

	public void RemoveTarget(GameObject target){
		if(listOfTargets.Contains (target))
			listOfTargets.Remove(target);
	}

    /// <summary>
    /// Physics.Raycast takes a direction, so targetPos is used as a direction from this object, not
    /// as a point to aim at.
    /// </summary>
    public void FireRaycast(Vector3 targetPos) {
        FireRaycast(transform.position, targetPos);
    }

    public void setDamageMultiplier(float amount)
    {
        damageMult = amount;
        // For example, the standard 35 with a multiplier of 1.5 gives 52.5; damageRating keeps its
        // default until this is called.
        damageRating = baseDamageRating * damageMult;
    }

    //Variables (private)
    private List<GameObject> listOfTargets = new List<GameObject>();
	private bool degrading = false;
	private bool isPlayingSFX = false;
	private bool canActivate = true;
	private float activationAmount;
	private float maxActivationDistance;

	//Events (public)
	public FloatEvent OnChargeWeapon;
	public FloatEvent OnUpdateWeapon;

	public UnityEvent OnActivateWeapon;
	public UnityEvent OnDeactivateWeapon;

	public GOEvent OnRayHit;

		
	//Functions (private)
	void FireRaycast(Vector3 startPos, Vector3 targetPos, float range = 1000)
	{
		RaycastHit hit;
		if (Physics.Raycast(startPos, targetPos, out hit, range))
		{
			if(hit.transform.CompareTag("enemy"))
			{	
				degrading = false;
				maxActivationDistance = Vector3.Distance(this.transform.position, hit.transform.position);
				// Charge per second is activationSpeed percent of the enemy distance: at speed 50
				// and 4 units away it rises by 2 per second, reaching the cap of 1 in half a
				// second.
				this.activationAmount += this.activationSpeed * 0.01f * maxActivationDistance * Time.deltaTime;
				if(activationAmount > 1.0f)
					activationAmount = 1.0f;

				if(!isPlayingSFX)
				{
					for(int i = 0; i < weaponSFX.Length; i ++)
						weaponSFX[i].Play();

					isPlayingSFX = true;
				}
			}
			else
			{
				for(int i = 0; i < weaponSFX.Length; i ++)
					weaponSFX[i].Stop();

				isPlayingSFX = false;
			}

			OnRayHit.Invoke(hit.transform.gameObject);
		}
		else
		{
			for(int i = 0; i < weaponSFX.Length; i ++)
				weaponSFX[i].Stop();

			isPlayingSFX = false;
		}
	}

	void Update()
	{
		FireRaycast( this.transform.position, this.transform.TransformDirection(Vector3.forward));

		if(!degrading)
		{
			// maxActivationDistance is reused as the drain rate. On the first frame after each hit
			// it captures the current level, so draining from any level takes 100 /
			// activationSpeed seconds, which is 2 s at the default of 50.
			maxActivationDistance = this.activationAmount;
			degrading = true;
		}

		this.activationAmount -= this.activationSpeed * 0.01f * maxActivationDistance * Time.deltaTime;

		// This fires on every frame the subtraction drops below zero, not only once when the
		// charge runs out.
		if(activationAmount < 0.0f)
		{
			activationAmount = 0.0f;
			DeactivateWeapon();
		}

		OnUpdateWeapon.Invoke(activationAmount);
	}

	public GameObject SpawnWeaponGFX()
	{
		return SpawnWeaponGFX(transform.position, transform.rotation);
	}

	GameObject SpawnWeaponGFX(Vector3 spawnPosition, Quaternion spawnRotation)
	{
		return Instantiate(weaponGFX, spawnPosition, spawnRotation) as GameObject;
	}

	public void ActivateAfterCharge(float chargeTime) {
		// OnChargeWeapon fires at once with the delay, while ActivateWeapon runs by name after
		// chargeTime seconds.
		Invoke ("ActivateWeapon", chargeTime);
		OnChargeWeapon.Invoke (chargeTime);
	}

	public void ActivateWeapon()
	{
		OnActivateWeapon.Invoke ();
	}

	public void DeactivateWeapon()
	{
		OnDeactivateWeapon.Invoke ();
	}

	void Reset(){
		canActivate = true;
	}
}
