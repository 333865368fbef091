/*
 * Scales a particle system between off and the strength it had at Awake. SetPercentActive takes a
 * fraction, where 1 restores the cached startSpeed and maxParticles and 0 stops emission.
 */
using UnityEngine;

public class ParticleSystemToggle : MonoBehaviour {
    public ParticleSystem pS;

    int maxEmission = -1;
    float maxSpeed = -1;

    private void Awake()
    {
        if (pS == null)
        {
            Debug.LogWarning("particle system toggler is missing a particle system. ensure reference is setup ");
            return;
        }

        maxEmission = pS.maxParticles;
        maxSpeed = pS.startSpeed;
    }

    public void SetPercentActive(float percentComplete)
    {
        pS.startSpeed = maxSpeed * percentComplete;
        // Both values are clamped to the range 0 to the cached maximum. With 200 particles and a
        // fraction of 0.333, the cast truncates 66.6 to 66, and a fraction of 1.5 still gives 200.
        pS.maxParticles = (int)(maxEmission * percentComplete);

        if(pS.startSpeed > maxSpeed)
        {
            pS.startSpeed = maxSpeed;
        }

        if(pS.startSpeed < 0)
        {
            pS.startSpeed = 0;
        }

        if(pS.maxParticles > maxEmission)
        {
            pS.maxParticles = maxEmission;
        }

        if (pS.maxParticles < 0)
        {
            pS.maxParticles = 0;
        }
    }
}
