/*
 * Puts the car back when it has stayed airborne or stuck for longer than stuckTimeLimit seconds.
 * Update adds up the time while either condition holds and clears it as soon as neither holds.
 * ResetCar moves the car to startPosition when that is set, and otherwise lifts it in place;
 * either way it clears all motion. The wheel list is filled only in Main, and both checks iterate
 * it.
 */
using System;
using UnityEngine;

[Serializable]
public class RestartWhenStuck : MonoBehaviour
{
    public float stuckTimeLimit = 5;
    public Transform startPosition;

    private Component[] wheels;
    private float stuckTime = 0;

    public void Update()
    {
        if (!this.IsAnyWheelGrounded() || this.IsCarStuck())
        {
            this.stuckTime += Time.deltaTime;
            if (this.stuckTime > this.stuckTimeLimit) 
            {
                this.ResetCar();
                this.stuckTime = 0;
            }
        }
        else 
        { 
            this.stuckTime = 0;
        }
    }

    public bool IsCarStuck()
    {
        float avgWheelRpm = 0;

        foreach (WheelCollider wheel in this.wheels)
        {
            avgWheelRpm += Mathf.Abs(wheel.rpm);
        }


        avgWheelRpm /= this.wheels.Length;

        // Stuck means the wheels spin (average absolute rpm above 10) while the body barely moves
        // (speed under 0.1 m/s, since sqrMagnitude is compared with 0.01).
        bool stuck = avgWheelRpm > 10;
        if (avgWheelRpm > 10)
        {
            stuck = GetComponent<Rigidbody>().velocity.sqrMagnitude < 0.01f;
        }

        return stuck;
    }

    public bool IsAnyWheelGrounded()
    {        
        foreach (WheelCollider wheel in this.wheels)
        {
            if (wheel.isGrounded)
            {
                return true;
            }
        }

        return false;
    }

    public void ResetCar()
    {
        if (this.startPosition)
        {
            this.transform.position = this.startPosition.position;
            this.transform.rotation = this.startPosition.rotation;
        }
        else 
        {
            // Without a start point, lifts the car 3 units and sets it upright with the rotation
            // reset.
            this.transform.position = this.transform.position + new Vector3(0, 3, 0);
            this.transform.rotation = Quaternion.identity;
        }

        // Clearing both velocities stops the car from keeping its old motion after being moved.
        gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        gameObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
    }

    public void Main()
    {
        this.wheels = this.GetComponentsInChildren(typeof(WheelCollider));
    }
}
