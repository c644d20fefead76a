using UnityEngine;

public class ParticleAutoDestroy : MonoBehaviour
{
    public float life; //UNITY: How long will the Particle Object exists

    void Update()
    {
        // The object survives one extra frame after life reaches zero, so a life of 0 still lasts
        // a single Update.
        if( life <= 0 ) { //Destroy the object when the time is up
            Destroy( gameObject );
        }else {
            life -= Time.deltaTime; //Decrease the time
        }
    }


}
