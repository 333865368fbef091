/*
 * Runs a gaze laser each frame with a 1000-unit forward raycast. A hit on an object tagged "enemy"
 * plays the warmup sound once per lock-on and keeps the loop sound playing. The target gets
 * "onHit" unless the scene manager is paused, and the beam is spawned from F3DPool only once.
 */
using UnityEngine;

public class PlayerGazeController : MonoBehaviour {
	public SceneManager sceneManager;

	RaycastHit hit;
	int beamLength;

	bool spawnedProjectile;
	Transform projectileInstance;
	public GameObject projectileLocation;
    public GameObject projectilePrefab;

    bool laserHasFired = false;
    public AudioSource laserLoop_AS;
    public AudioSource laserWarmup_AS;


    void Update () {
		// Draws only 100 units in the scene view, shorter than the cast below.
		Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.forward) * 100);
		if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, 1000) && hit.transform.CompareTag("enemy")) {
                if (!laserHasFired)
                {
                    laserHasFired = true;
                    laserWarmup_AS.Play();
                }

                if (!laserLoop_AS.isPlaying)
                {
                    laserLoop_AS.Play();
                }

                if (!sceneManager.isPaused) {
					hit.transform.SendMessage ("onHit");
				}

			

				if(!spawnedProjectile) {
					projectileInstance = F3DPool.instance.Spawn(projectilePrefab.transform, projectileLocation.transform.position, gameObject.transform.rotation, gameObject.transform);
					spawnedProjectile = true;
				}

				// The int cast truncates, so a target under one unit away gives length 0 and hides
				// the beam.
				beamLength = (int)Vector3.Distance(transform.position, hit.transform.position);
			}
			else {
				// Off an enemy, or with nothing in sight, the beam hides and the laser stops.
				beamLength = 0;
                laserHasFired = false;
                laserWarmup_AS.Stop();
                laserLoop_AS.Stop();
            }

		// The spawned beam is reused; its length is updated every frame, and it is hidden rather
		// than despawned.
		if(spawnedProjectile) {
			projectileInstance.GetComponent<F3DBeam>().MaxBeamLength = beamLength;

			if(beamLength <= 0) {
				projectileInstance.gameObject.SetActive(false);
			}
			else {
				projectileInstance.gameObject.SetActive(true);
			}
		}
	}
}
