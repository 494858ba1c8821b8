/*
 * Drives the car scripts from text. It builds a car body with four child wheel objects and sends
 * Main, then Start. For each standard-input line it forces the body and wheel-collider state,
 * steps the scripts for the given frame count and prints what they show. Program keeps one car for
 * all lines, so script state carries from one line to the next.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Program
{
    public readonly Car car;

    public readonly Wheel[] wheels;

    public Program()
    {
        var body = new GameObject("Car");
        body.AddComponent<Rigidbody>();
        body.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
        this.car = body.AddComponent<Car>();
        body.AddComponent<RestartWhenStuck>();
        // Only names starting with F become front wheels, and this order fixes the indexes:
        // wheels[0] is front left and wheels[3] is rear right.
        this.wheels = new[] { "FL", "FR", "RL", "RR" }.Select(name => this.AddWheel(body, name)).ToArray();
        this.car.uiSpeed = new GameObject("Speed").AddComponent<GUIText>();
        this.car.uiMotorRpm = new GameObject("Motor rpm").AddComponent<GUIText>();
        // Main runs on every script that has it before Start runs on any.
        this.Send("Main");
        this.Send("Start");
    }

    public static void Main()
    {
        var program = new Program();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            program.Drive(line);
            Console.WriteLine(program.Report());
        }
    }

    public void Drive(string line)
    {
        // A line holds nine numbers: frames, vertical, horizontal, jump, forward body speed, wheel
        // rpm, grounded flag, forward slip and sideways slip. Fewer throw
        // IndexOutOfRangeException, and the invariant culture keeps '.' as the decimal mark.
        float[] values = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(value => float.Parse(value, CultureInfo.InvariantCulture)).ToArray();
        Input.virtualInputs["Vertical"] = values[1];
        Input.virtualInputs["Horizontal"] = values[2];
        Input.virtualInputs["Jump"] = values[3];
        Time.deltaTime = 0.02f;
        var body = this.car.GetComponent<Rigidbody>();
        // The bound is a float, so 0 runs no frame and 1.5 runs two.
        for (int frame = 0; frame < values[0]; frame++)
        {
            // Both velocities are reset every frame, so any change the scripts make shows only the
            // last frame's effect.
            body.velocity = new Vector3(0, 0, values[4]);
            body.angularVelocity = Vector3.zero;
            foreach (Wheel wheel in this.wheels)
            {
                var wheelCollider = (WheelCollider)wheel.collider;
                wheelCollider.rpm = values[5];
                wheelCollider.isGrounded = values[6] != 0;
                wheelCollider.groundHit = new WheelHit { forwardSlip = values[7], sidewaysSlip = values[8] };
            }
            this.Send("FixedUpdate");
            this.Send("Update");
        }
    }

    public string Report()
    {
        var body = this.car.GetComponent<Rigidbody>();
        string report = this.car.uiSpeed.text + "  " + this.car.uiMotorRpm.text + "\n";
        foreach (Wheel wheel in this.wheels)
        {
            var wheelCollider = (WheelCollider)wheel.collider;
            report += string.Format("{0}: motor {1:F2} brake {2:F2} steer {3:F2} stiffness {4:F3}/{5:F3} graphical {6}\n", wheel.gameObject.name, wheelCollider.motorTorque, wheelCollider.brakeTorque, wheelCollider.steerAngle, wheelCollider.forwardFriction.stiffness, wheelCollider.sidewaysFriction.stiffness, wheel.graphicalWheel.localRotation);
        }
        return report + "velocity " + body.velocity + " angularVelocity " + body.angularVelocity + " position " + body.position;
    }

    private Wheel AddWheel(GameObject body, string name)
    {
        var wheel = new GameObject(name).AddComponent<Wheel>();
        wheel.transform.parent = body.transform;
        wheel.graphicalWheel = new GameObject(name + " graphical").transform;
        bool front = name[0] == 'F';
        wheel.steerable = front;
        wheel.frontWheel = front;
        wheel.motorised = !front;
        wheel.affectedByHandbrake = !front;
        return wheel;
    }

    private void Send(string message)
    {
        foreach (Component script in this.car.GetComponentsInChildren(typeof(MonoBehaviour)))
        {
            // Only public methods are found, and scripts without the method are skipped.
            script.GetType().GetMethod(message)?.Invoke(script, null);
        }
    }
}
