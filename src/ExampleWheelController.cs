using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    Rigidbody m_Rigidbody;

    public float acceleration;
    public Renderer motionVectorRenderer;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises Unity's angular speed cap so the wheel can spin much faster. The same 100 is used
        // as the divisor for the motion amount below.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.VelocityChange);

        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.VelocityChange);

        // The renderer doesn't write proper motion vectors while an object is moving, so we're
        // faking it here to make sure we're getting some motion blur at all times
        float amount = -m_Rigidbody.angularVelocity.x / 100f;

        // At 100 rad/s the raw amount is -1. The clamp holds it within ±0.25, which is reached
        // from 25 rad/s.
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(amount, -0.25f, 0.25f));
    }
}
