// Stand-in for the Unity engine, not Unity itself: bodies and colliders hold the values that the host sets in place of Unity's physics.
namespace UnityEngine;

public enum ForceMode
{
    Acceleration
}

public class Rigidbody : Component
{
    public Vector3 velocity;

    public Vector3 angularVelocity;

    public Vector3 centerOfMass;

    public Vector3 position
    {
        get { return this.transform.position; }
    }

    public Quaternion rotation
    {
        get { return this.transform.rotation; }
    }

    public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
    {
        Vector3 arm = position - (this.position + this.rotation * this.centerOfMass);
        this.velocity = this.velocity + force * Time.deltaTime;
        this.angularVelocity = this.angularVelocity + Vector3.Cross(arm, force) * Time.deltaTime;
    }
}

public class Collider : Component
{
}

public class BoxCollider : Collider
{
    public Vector3 size;
}

public struct WheelHit
{
    public float forwardSlip;

    public float sidewaysSlip;
}

public struct WheelFrictionCurve
{
    public float stiffness;
}

public class WheelCollider : Collider
{
    public float motorTorque;

    public float brakeTorque;

    public float steerAngle;

    public WheelFrictionCurve forwardFriction;

    public WheelFrictionCurve sidewaysFriction;

    /// <summary>
    /// The host sets rpm and isGrounded as plain fields here, unlike Unity, where they are
    /// read-only and come from the physics simulation.
    /// </summary>
    public float rpm;

    public bool isGrounded;

    public WheelHit groundHit;

    public bool GetGroundHit(out WheelHit hit)
    {
        hit = this.groundHit;
        return this.isGrounded;
    }
}
