using UnityEngine;

/// <summary>
/// Makes the background particles drift against the player's horizontal speed, at three quarters of
/// it, to give a parallax effect.
/// </summary>
public class Background : MonoBehaviour
{
    private PlayerController player;
    private ParticleSystem pS;
    private ParticleSystem.Particle[] particles;

    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<PlayerController>();
    }

    private void LateUpdate()
    {
        InitializeIfNeeded();
        // GetParticles is allocation free because we reuse the particles buffer between updates
        int numParticlesAlive = pS.GetParticles(particles);

        // Change only the particles that are alive
        for (int i = 0; i < numParticlesAlive; i++)
        {
            if (player != null)
            {
                // GetVelocity has y at zero, so particles only move sideways.
                particles[i].velocity = player.GetVelocity() * -0.75f;
            }
        }

        // Apply the particle changes to the particle system
        pS.SetParticles(particles, numParticlesAlive);
    }

    /// <summary>
    /// Lazily finds the particle system and grows the buffer whenever maxParticles rises, so
    /// GetParticles always has room for every particle.
    /// </summary>
    void InitializeIfNeeded()
    {
        if (pS == null)
        {
            pS = GetComponent<ParticleSystem>();
        }
            

        if (particles == null)
        {
            particles = new ParticleSystem.Particle[pS.main.maxParticles];
        }
        else if (particles.Length < pS.main.maxParticles)
        {
            particles = new ParticleSystem.Particle[pS.main.maxParticles];
        }
    }
}
