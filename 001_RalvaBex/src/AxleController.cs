/*
 * Simulates an axle rolling around the vehicle's forward axis, driven by the wheels' ground forces
 * against a centring spring with damping. Each physics step it applies the resulting angle as the
 * axle's local rotation.
 */
using UnityEngine;

public class AxleController : MonoBehaviour 
{
	public Transform VehicleTransform;
	public WheelController[] Wheels;
	public Vector2 Range;
	public float Spring;
	public float Damping = 0.1f;
	
	float Angle;
	
	float AngularMomentum;
	
	float MomentOfInertia;

	void Start() 
	{
		foreach (WheelController wheel in Wheels)
		{
			// Adds wheel mass times squared distance from the wheel collider's world centre to the
			// axle pivot.
			MomentOfInertia += Vector3.SqrMagnitude (wheel.transform.localToWorldMatrix.MultiplyPoint3x4(wheel.wheelCollider.center) - transform.position) * wheel.wheelCollider.mass;
		}
		
		Debug.LogFormat("Moment of Inertia: {0}", MomentOfInertia);
	}
	
	void FixedUpdate () 
	{
		Vector3 Torque = Vector3.zero;
		foreach (WheelController wheel in Wheels)
		{
			WheelHit Hit;
			wheel.wheelCollider.GetGroundHit(out Hit);
			Vector3 Lever = Hit.point - transform.position;
			Vector3 Force = VehicleTransform.up * Hit.force * 0.5f;
			Torque += Vector3.Cross(Lever, Force);
		}
		
		float TorqueNorm = Vector3.Dot(VehicleTransform.forward, Torque); 	
		TorqueNorm -= Angle * Spring;
		AngularMomentum += TorqueNorm * Time.deltaTime;
		// Scales momentum each step; the default 0.1 keeps a tenth of it.
		AngularMomentum *= Damping;
		Angle += AngularMomentum / MomentOfInertia * Time.deltaTime;
		
		// Angle is kept in radians and converted for the local z rotation.
		transform.localRotation = Quaternion.Euler (0, 0, Angle * Mathf.Rad2Deg);
		
		Debug.DrawRay (transform.position, VehicleTransform.forward * TorqueNorm/100f, Color.green);
	}
}
