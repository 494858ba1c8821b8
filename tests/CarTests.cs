/*
 * Checks the car scripts through Program: each test drives a fresh Program with one or two input
 * lines. It then asserts the wheel torques, steering, friction stiffness, dashboard text, body
 * velocities or position left behind. A second Drive on the same Program continues from the first
 * one's state.
 */
using UnityEngine;
using Xunit;

public class CarTests
{
    private static Program Drive(string line)
    {
        var program = new Program();
        program.Drive(line);
        return program;
    }

    private static WheelCollider Collider(Program program, int wheel)
    {
        return (WheelCollider)program.wheels[wheel].collider;
    }

    [Fact]
    public void ThrottleGivesTheMotorisedWheelsTorqueFromTheCurve()
    {
        // One frame at half throttle, standing still, with the wheels at 877.193 rpm, grounded and
        // without slip. The front-left wheel is not motorised, so it gets no torque.
        Program program = Drive("1 0.5 0 0 0 877.193 1 0 0");
        Assert.Equal(0, Collider(program, 0).motorTorque);
        Assert.Equal(0.25f * 475 / 3.42f, Collider(program, 3).motorTorque, 3);
    }

    [Fact]
    public void PedalAgainstRollingBrakesEveryWheelAndHandbrakeHoldsTheRear()
    {
        // A pedal of -1 while the body moves forward at 5 brakes all four wheels instead of giving
        // reverse torque.
        Program program = Drive("1 -1 0 0 5 100 1 0 0");
        for (int wheel = 0; wheel < 4; wheel++)
        {
            Assert.Equal(100, Collider(program, wheel).brakeTorque);
            Assert.Equal(0, Collider(program, wheel).motorTorque);
        }
        // Same Program, with the pedal released and Jump at 1: the rear wheel, which AddWheel
        // marks for the handbrake, brakes with 400 while the front one drops to 0.
        program.Drive("1 0 0 1 5 100 1 0 0");
        Assert.Equal(0, Collider(program, 0).brakeTorque);
        Assert.Equal(400, Collider(program, 3).brakeTorque);
    }

    [Fact]
    public void SteeringTurnsTheFrontWheelsAndTheGraphicalWheelsFollowSteerAndSpin()
    {
        Program program = Drive("1 0 0.5 0 0 600 1 0 0");
        Assert.Equal(22.5f, Collider(program, 0).steerAngle);
        Assert.Equal(0, Collider(program, 3).steerAngle);
        // ToString prints only x, y and z to two decimals, so this checks the rotation only to
        // that rounding.
        Assert.Equal(Quaternion.Euler(72, 22.5f, 0).ToString(), program.wheels[0].graphicalWheel.localRotation.ToString());
        Assert.Equal(Quaternion.Euler(72, 0, 0).ToString(), program.wheels[3].graphicalWheel.localRotation.ToString());
    }

    [Fact]
    public void DashboardShowsSpeedAndMotorRpm()
    {
        Program program = Drive("1 0 0 0 10 100 1 0 0");
        Assert.Equal("36.0\tkm/h", program.car.uiSpeed.text);
        Assert.Equal("342\trpm", program.car.uiMotorRpm.text);
    }

    [Fact]
    public void DownPressurePushesAtAPointShiftedAgainstTheSidewaysSlip()
    {
        var body = Drive("1 0 0 0 10 0 1 0 10").car.GetComponent<Rigidbody>();
        // Only one frame runs, so the expected push is Pow(10, 1.2) ≈ 15.85 × 0.5 × the 0.02
        // deltaTime that Drive sets, about 0.158.
        float force = Mathf.Pow(10, 1.2f) * 0.5f * 0.02f;
        Assert.Equal(-0.1f, body.centerOfMass.y);
        Assert.Equal(-force, body.velocity.y, 4);
        Assert.Equal(0.04f * force, body.angularVelocity.z, 5);
    }

    [Fact]
    public void ForwardSlipLowersTheFrictionAndCountsReversedOnFrontWheels()
    {
        // A forward slip of 0.5 lowers the rear forward stiffness to 1/3.5 ≈ 0.286 and the
        // sideways stiffness to its fourth power ≈ 0.0067. The front wheels stay at 1.
        Program program = Drive("1 0 0 0 0 0 1 0.5 0");
        Assert.Equal(1 / 3.5f, Collider(program, 3).forwardFriction.stiffness, 5);
        Assert.Equal(Mathf.Pow(1 / 3.5f, 4), Collider(program, 3).sidewaysFriction.stiffness, 5);
        Assert.Equal(1, Collider(program, 0).forwardFriction.stiffness);
        program.Drive("1 0 0 0 0 0 1 -0.5 0");
        Assert.Equal(1 / 3.5f, Collider(program, 0).forwardFriction.stiffness, 5);
        Assert.Equal(1, Collider(program, 3).sidewaysFriction.stiffness);
    }

    [Fact]
    public void CarStuckWithSpinningWheelsIsLiftedPastTheTimeLimit()
    {
        // 240 frames of 0.02 s make 4.8 s stuck with no lift. 20 more frames, 5.2 s in all, lift
        // the car to y 3.
        Program program = Drive("240 1 0 0 0 100 1 0 0");
        Assert.Equal(0, program.car.transform.position.y);
        program.Drive("20 1 0 0 0 100 1 0 0");
        Assert.Equal(3, program.car.transform.position.y);
    }

    [Fact]
    public void PedalWithinTheDeadZoneGivesNeitherTorqueNorBrake()
    {
        Program program = Drive("1 0.1 0 0 5 100 1 0 0");
        Assert.Equal(0, Collider(program, 3).motorTorque);
        program.Drive("1 -0.1 0 0 5 100 1 0 0");
        Assert.Equal(0, Collider(program, 3).brakeTorque);
    }

    [Fact]
    public void MotorRpmIsCappedAtItsRange()
    {
        // A wheel rpm of 5000 puts the motor past its top, so the readout shows 6000 and the
        // torque is 300 / 3.42 ≈ 87.72.
        Program program = Drive("1 1 0 0 5 5000 1 0 0");
        Assert.Equal("6000\trpm", program.car.uiMotorRpm.text);
        Assert.Equal(300 / 3.42f, Collider(program, 3).motorTorque, 3);
    }

    [Fact]
    public void SteerAngleHoldsAboveHighSpeed()
    {
        Assert.Equal(10, Collider(Drive("1 0 1 0 50 0 1 0 0"), 0).steerAngle);
    }

    [Fact]
    public void NoDownPressureWhileNoWheelIsGrounded()
    {
        var body = Drive("1 0 0 0 10 0 0 0 10").car.GetComponent<Rigidbody>();
        Assert.Equal(0, body.velocity.y);
        Assert.Equal(0, body.angularVelocity.z);
    }

    [Fact]
    public void MovingOrParkedCarStaysWhileAnAirborneOneIsRestarted()
    {
        // 300 frames make 6 s. The moving and parked cars keep y 0, while the one that is not
        // grounded is lifted.
        Assert.Equal(0, Drive("300 0 0 0 5 100 1 0 0").car.transform.position.y);
        Assert.Equal(0, Drive("300 0 0 0 0 0 1 0 0").car.transform.position.y);
        Assert.Equal(3, Drive("300 0 0 0 5 100 0 0 0").car.transform.position.y);
    }

    [Fact]
    public void StuckCarIsPutAtTheStartPositionWhenOneIsSet()
    {
        var program = new Program();
        var start = new GameObject("Start").transform;
        start.position = new Vector3(5, 1, 2);
        start.rotation = Quaternion.Euler(0, 90, 0);
        program.car.GetComponent<RestartWhenStuck>().startPosition = start;
        program.Drive("300 0 0 0 0 0 0 0 0");
        // Assert.Equal compares these structs field by field and exactly, so the car must take the
        // start values as they are.
        Assert.Equal(start.position, program.car.transform.position);
        Assert.Equal(start.rotation, program.car.transform.rotation);
    }
}
