/*
 * Applies the car's per-step commands to one WheelCollider and matches a visual wheel model to it.
 * UpdateWheel sets torque, brake and steering according to the wheel's flags, then calls
 * AdjustFriction, which lowers grip under strong forward slip. It then calls UpdateGraphicalWheel,
 * which spins and steers the model. Start must cache the collider and the model's starting
 * rotation before these run.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(WheelCollider))]
[Serializable]
public class Wheel : MonoBehaviour
{
    public bool steerable = false;

    public bool motorised = true;

    public bool affectedByHandbrake = true;

    public bool frontWheel = false;

    public Transform graphicalWheel;

    private Quaternion originalRotation;

    private float accumulatedSpin = 0;

    private WheelCollider wheelCollider;

    private float sideStiffnessSpeed = 0;

    public void Start()
    {
        this.wheelCollider = (WheelCollider)this.collider;

        if (this.graphicalWheel == this.transform)
        {
            Debug.Log("The graphical wheel may not reference the wheel itself. Otherwise the simulation will behave wrong.");
        }
        if (this.graphicalWheel)
        {
            this.originalRotation = this.graphicalWheel.localRotation;
        }
    }

    public void UpdateWheel(float handbrake, float motor, float brake, float steer, Vector3 relativeCarVelocity)
    {        
		if(this.motorised) {
			((WheelCollider)this.collider).motorTorque = motor;
		}
		// The handbrake replaces the normal brake only on affected wheels, and only when it is the
		// stronger of the two.
		if (this.affectedByHandbrake && handbrake > brake)
		{
			brake = handbrake;
		}
		((WheelCollider)this.collider).brakeTorque = brake;
				
		if(this.steerable)
        {
			((WheelCollider)this.collider).steerAngle = steer;
		} else
        {
			// Wheels that cannot steer pass 0, so their model is not turned.
			steer = 0;
		}
		
		this.AdjustFriction(brake, relativeCarVelocity);
		this.UpdateGraphicalWheel(steer);
	}

    public void AdjustFriction(float brake, Vector3 relativeCarVelocity)
    {
        float forwardSlip = 0;
        if (this.wheelCollider.GetGroundHit(out WheelHit wheelHit))
        {
            // The slip sign is flipped for front wheels so that the same positive threshold
            // applies to both axles.
            forwardSlip = wheelHit.forwardSlip * (this.frontWheel ? -1 : 1);            
        }

        // Squares the slip but keeps its sign, so only positive slip above 0.1 (raw slip above
        // about 0.32) reduces grip.
        forwardSlip = Mathf.Abs(forwardSlip) * forwardSlip;
        var friction = 1.0f;
        if (forwardSlip > 0.1f) 
        {
            // Raw slip 0.5 becomes 0.25, giving friction 1 / 3.5 = 0.286; sideways stiffness is
            // 0.286^4, about 0.0067.
            friction = 1 / (forwardSlip * 10 + 1);
            friction = Mathf.Clamp01(friction);
            // WheelFrictionCurve is a struct, so the changed copy has to be assigned back to the
            // collider.
            var curve = this.wheelCollider.forwardFriction;
            curve.stiffness = friction;
            this.wheelCollider.forwardFriction = curve;
            curve = this.wheelCollider.sidewaysFriction;
            curve.stiffness = Mathf.Pow(friction, 4);
            this.wheelCollider.sidewaysFriction = curve;
        }
        else { 
            // Below the threshold both stiffnesses return to 1, which undoes any earlier
            // reduction.
            var curve = this.wheelCollider.forwardFriction;
            curve.stiffness = 1;
            this.wheelCollider.forwardFriction = curve;
            curve = this.wheelCollider.sidewaysFriction;
            curve.stiffness = 1;
            this.wheelCollider.sidewaysFriction = curve;
        }            
    }

    public void UpdateGraphicalWheel(float steer)
    {
        if (this.graphicalWheel == null)
        {
            return;
        }

        // Converts rpm to degrees for this frame: 600 rpm at 0.02 s is 72 degrees.
        this.accumulatedSpin += this.wheelCollider.rpm / 60 * 360 * Time.deltaTime;
        // Wraps the angle into 0..360 so that it stays small.
        this.accumulatedSpin = Mathf.Repeat(this.accumulatedSpin, 360);

        // Spin about the local x axis and steering about y are applied on top of the model's
        // starting rotation.
        var newRotation = this.originalRotation * Quaternion.Euler(this.accumulatedSpin, steer, 0);
        this.graphicalWheel.localRotation = newRotation;
    }

    public void Main()
    {
    }
}
