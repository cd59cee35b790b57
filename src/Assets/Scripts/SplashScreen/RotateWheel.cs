/*
 * Spins the assigned rigidbody by applying torque about its local x-axis every frame.
 */
using UnityEngine;

public class RotateWheel : MonoBehaviour {

    public Rigidbody Rigidbody;

	void Update () {
        // Torque is applied per rendered frame, so the total spin force depends on frame rate.
        Rigidbody.AddRelativeTorque(Vector3.right * -30);
	}
}
