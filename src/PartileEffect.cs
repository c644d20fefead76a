/*
 * Each LateUpdate steers live particles toward m_target once they have lived m_delay seconds, and
 * kills each one on arrival. Play sets the buffer size and position, and the object destroys
 * itself once no particle is alive.
 */
using UnityEngine;

public class PartileEffect : MonoBehaviour
{
    public ParticleSystem m_system;
    private ParticleSystem.Particle[] m_particles;

    public GameObject m_target;
    private int m_count;

    public float m_maxVelocity = 100f, m_maxForce = 10f;
    public float m_maxSpeed = 150f, m_acceleration = 1f;
    public float m_delay = 1f;

    void LateUpdate()
    {
        InitializeIfNeeded();
        // Fills at most m_particles.Length entries, so the buffer size taken from m_count caps how
        // many particles are steered.
        int _particlesAlive = m_system.GetParticles(m_particles); //Get Particles

        Vector3 f = Vector3.zero;
        Vector3 desired = Vector3.zero;
        float dist = 0f;
        float _aliveTime = 0;

        //Destroy effect when all particles are dead
        if ( _particlesAlive == 0 ){ Destroy( gameObject ); return;}

        for ( int i = 0; i < _particlesAlive; ++i )
        {
            _aliveTime = m_particles[i].startLifetime - m_particles[i].remainingLifetime; //Length of time particle alive

            //Show Effect delay
            if ( _aliveTime < m_delay ){ continue; }

            //Calculate Force
            desired = Vector3.Normalize( m_target.transform.position - m_particles[i].position ) * m_maxVelocity * m_acceleration;
            // With m_maxVelocity 100 and m_acceleration 1, a resting particle whose target lies
            // along +x gets desired (100,0,0). f is then clamped to m_maxForce 10, giving velocity
            // (10,0,0) this frame.
            f = desired - m_particles[i].velocity;


            //Clamp Force
            f = Vector3.ClampMagnitude( f, m_maxForce );

            //Add Force
            m_particles[i].velocity = m_particles[i].velocity + f;

            //Set Range
            dist = Vector2.Distance( m_particles[i].position, m_target.transform.position );
            // Distance uses x and y only. Within 50 units, lifetime is set to zero so the system
            // removes the particle.
            if ( dist < 50f ) { m_particles[i].remainingLifetime = 0.0f; }
        }


        // Writes back the particles read, so edits from the loop take effect.
        m_system.SetParticles( m_particles, _particlesAlive); //Set Particles

    }

    //Play Effect
    public void Play( int count, Vector3 position )
    {
        m_count = count;
        gameObject.SetActive( true );
        m_system.gameObject.SetActive( true );
        transform.position = position;
    }

    void InitializeIfNeeded()
    {
        //Set Particles
        if ( m_system == null ) {m_system = GetComponent<ParticleSystem>();}

        //Allocate particle buffer
        if ( m_particles == null || m_particles.Length < m_count ) { m_particles = new ParticleSystem.Particle[m_count]; }
    }

}
