/*
 * Drives a car rigidbody each physics step from the input axes. It reads the speed and the average
 * rpm of the driven wheels, turns pedal input into either engine torque or braking, and narrows
 * the steering angle as speed rises. It also adds speed-dependent downforce, then passes the
 * results to every child Wheel. Start has to run first because it collects the wheels that every
 * other method iterates. curMotorRpm is set as a side effect of ComputeAxisTorque and later shown
 * on the rpm label.
 */
using System;
using UnityEngine;

[Serializable]
public class Car : MonoBehaviour
{
    private float minRpm = 0;

    public float motorMinTorque = 300;

    public float motorMaxTorque = 475;

    public float motorRpmRange = 6000;

    private float gearRatio = 1;

    public float brakeStrength = 100;

    public float handBrakeStrength = 400;

    public float lowSpeedSteerAngle = 45;

    public float highSpeedSteerAngle = 10;

    public float highSpeed = 100;

    private Component[] wheels;

    private float curMotorRpm;

    private float smoothSidewaysSlip;

    private float smoothForwardSlip;

    public float massCenterY = -0.1f;

    public float downPressureFactor = 0.5f;

    /// <summary>
    /// Downforce acceleration limit; it is negative because the force points down, so Mathf.Max
    /// caps its size at 1500.
    /// </summary>
    private float maxDownPressureForce = -1500;

    public float differentialRatio = 3.42f;

    public GUIText uiSpeed;

    public GUIText uiMotorRpm;

    public void Start()
    {
        this.wheels = this.GetComponentsInChildren(typeof(Wheel));
        gameObject.GetComponent<Rigidbody>().centerOfMass = new Vector3(0, this.massCenterY, 0);
    }

    public void FixedUpdate()
    {
        // Converts m/s to km/h (20 m/s gives 72), the unit that highSpeed and the speed label use.
        float speed = gameObject.GetComponent<Rigidbody>().velocity.magnitude*3600/1000;
        float handBrake = 0;
		if (Input.GetButton("Jump"))
		{
			handBrake = this.handBrakeStrength;
		}
		
		float rpm = this.ComputeRpmFromWheels();
				
		// Mathf.Lerp clamps t, so above highSpeed the angle stays at highSpeedSteerAngle; at 50
		// km/h it is 45 + (10 - 45) * 0.5 = 27.5 degrees.
		float curSteerAngle = Mathf.Lerp(this.lowSpeedSteerAngle, this.highSpeedSteerAngle, speed/this.highSpeed);				
		
		float horInput = Input.GetAxis("Horizontal");
		float steer = horInput*curSteerAngle;
						
		this.ApplyDownPressure();

		float motor = 0;
		float brakes = 0;		
		float accelPedal = Input.GetAxis("Vertical");

        // Runs even when no pedal is pressed, so the engine rpm shown on the label is still
        // refreshed.
        float motorTorque = this.ComputeAxisTorque(Mathf.Abs(accelPedal));
        if (Mathf.Abs(accelPedal) > 0.1f)
        { //if presses some one of the axis
            // A pedal that opposes the wheels' spin direction brakes instead of driving: rpm 200
            // with pedal -1 gives a product below zero, so brakes = brakeStrength and no motor
            // torque.
            if (rpm * accelPedal < 0f)
            {
                brakes = this.brakeStrength;
            }
            else
            {
                motor = accelPedal * motorTorque;
            }
        }

        // Velocity in the car's local frame; each Wheel uses it to adjust its friction.
        Vector3 relativeCarVelocity = Quaternion.Inverse(gameObject.GetComponent<Rigidbody>().rotation) * gameObject.GetComponent<Rigidbody>().velocity;
		
		foreach(Wheel wheel in wheels)
        {
			wheel.UpdateWheel(handBrake, motor, brakes, steer, relativeCarVelocity);
		}
		
		if (this.uiSpeed != null)
		{
			this.uiSpeed.text = speed.ToString("f1") + "\tkm/h";
		}
		if (this.uiMotorRpm != null)
		{
			this.uiMotorRpm.text = this.curMotorRpm.ToString("f0") + "\trpm";
		}
	}

    public void ApplyDownPressure()
    {
        // Slip is averaged only over grounded wheels; with none grounded the sums stay 0 and no
        // force is applied.
        int numWheelsGrounded = 0;
        float sideSlip = 0;
        float forwardSlip = 0;

        foreach (Wheel wheel in wheels)
        {
            if (((WheelCollider)wheel.collider).isGrounded)
            {
                numWheelsGrounded++;
                ((WheelCollider)wheel.collider).GetGroundHit(out WheelHit wheelHit);
                sideSlip += wheelHit.sidewaysSlip;
                forwardSlip += wheelHit.forwardSlip;
            }
        }

        if (numWheelsGrounded != 0)
        {
            sideSlip /= numWheelsGrounded;
            forwardSlip /= numWheelsGrounded;
        }

        // Exponential smoothing; with a 0.02 s step the slip moves 10% of the way toward the new
        // value each step.
        float lerpSpeed = Time.deltaTime * 5;
        this.smoothSidewaysSlip = Mathf.Lerp(this.smoothSidewaysSlip, sideSlip, lerpSpeed);
        this.smoothForwardSlip = Mathf.Lerp(this.smoothForwardSlip, forwardSlip, lerpSpeed);

        if (numWheelsGrounded != 0)
        {
            Vector3 downPressure = Vector3.zero;
            // Grows as speed^1.2: at 30 m/s, 30^1.2 is about 59.2, so y is about -29.6.
            downPressure.y = Mathf.Pow(gameObject.GetComponent<Rigidbody>().velocity.magnitude, 1.2f) * -1 * this.downPressureFactor;
            downPressure.y = Mathf.Max(downPressure.y, this.maxDownPressureForce);

            var relativeForcePosition = Vector3.zero;
            relativeForcePosition.x = this.smoothSidewaysSlip / 5;
            // Squares the scaled slip and moves the force point to the side opposite the slip
            // sign: smoothed slip 2 gives 0.4, then -0.16.
            relativeForcePosition.x = Mathf.Sign(relativeForcePosition.x) * -1 * relativeForcePosition.x*relativeForcePosition.x;
            // Assumes the car's collider is a BoxCollider; the clamp keeps the force point inside
            // the car's width.
            var halfCarWidth = ((BoxCollider)GetComponent<Collider>()).size.x / 2;
            relativeForcePosition.x = Mathf.Clamp(relativeForcePosition.x, -halfCarWidth, halfCarWidth);

            Vector3 forcePosition = gameObject.GetComponent<Rigidbody>().position + gameObject.GetComponent<Rigidbody>().rotation * relativeForcePosition;
            downPressure = transform.TransformDirection(downPressure);
            // Acceleration mode ignores the body's mass.
            gameObject.GetComponent<Rigidbody>().AddForceAtPosition(downPressure, forcePosition, ForceMode.Acceleration);
        }
    }

    public float MotorTorqueCurve(float motorrpm)
    {
        // Maps 0..motorRpmRange onto -1..1 so that the curve is a parabola peaking at mid-range.
        var gamma = motorrpm / this.motorRpmRange * 2 - 1;
        var curve = 1 - gamma * gamma;

        // At 0 rpm the curve is 0, giving motorMinTorque; at 3000 of 6000 it is 1, giving
        // motorMaxTorque.
        return Mathf.Lerp(this.motorMinTorque, this.motorMaxTorque, curve);
    }

    public float ComputeAxisTorque(float accelPedal)
    {
        // Uses the unsigned rpm, so torque does not depend on the direction of travel; the sign
        // comes from the pedal in FixedUpdate.
        var rpm = Mathf.Abs(this.ComputeRpmFromWheels());
        this.ComputeMotorRpm(rpm);
        var torque = accelPedal * this.MotorTorqueCurve(this.curMotorRpm);

        // Example: wheel rpm 500 gives engine rpm 1710, curve 0.815, torque 442.6, and 442.6 /
        // 3.42 = 129.4 at full pedal.
        return torque / this.gearRatio / this.differentialRatio;
    }

    public void ComputeMotorRpm(float rpm)
    {
        this.curMotorRpm = rpm * this.gearRatio * this.differentialRatio;
        // The cap keeps gamma in MotorTorqueCurve at or below 1.
        this.curMotorRpm = Mathf.Min(this.curMotorRpm, this.motorRpmRange);
    }

    /// <summary>
    /// Signed average rpm of the motorised wheels only; returns 0 when none are motorised.
    /// </summary>
    public float ComputeRpmFromWheels()
    {
        float rpm = 0;
        int numWheels = 0;

        foreach(Wheel wheel in this.wheels)
        {
            if (wheel.motorised)
            {
                rpm += ((WheelCollider)wheel.collider).rpm;
                numWheels++;
            }
        }

        if(numWheels != 0)
        {
            rpm /= numWheels;
        }

        return rpm;
    }

    public void Main()
    {
    }
}
