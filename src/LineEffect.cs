using UnityEngine;

public class LineEffect : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem glow;

    /// <summary>
    /// Scales the glow's simulation speed; does nothing when no glow is assigned.
    /// </summary>
    public void SetSpeed (float _speed) {

        //Change the Simulation Speed of Particle Effect
        if (glow != null) {
            var main = glow.main;
            main.simulationSpeed = _speed;
        }
    }
}
