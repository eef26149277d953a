// Stand-in for UnityEngine physics (Rigidbody, colliders, joints, wheels, CharacterController, Physics queries): stores values; queries find nothing.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse }
	public enum RigidbodyInterpolation { None, Interpolate }
	public enum CollisionDetectionMode { Discrete, ContinuousDynamic }
	public enum QueryTriggerInteraction { UseGlobal, Ignore }
	// One bit each, as the game combines them.
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 1, FreezePositionZ = 2, FreezeRotation = 4 }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		public Vector3 centerOfMass { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.localToWorldMatrix.MultiplyPoint3x4(centerOfMass); } }
		/// <summary>
		/// AddForce, AddForceAtPosition and AddTorque ignore their arguments in this stub and leave
		/// velocity and angularVelocity unchanged, unlike Unity, which applies them to the body in
		/// the physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// World-axis box around a local box given by centre and size.
		internal Bounds WorldBounds(Vector3 center, Vector3 size)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 h = size * 0.5f;
			Vector3 min = m.MultiplyPoint3x4(center - h), max = min;
			for (int i = 1; i < 8; i++)
			{
				Vector3 p = m.MultiplyPoint3x4(center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z));
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return WorldBounds(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds { get { return WorldBounds(center, Vector3.one * (2f * radius)); } }
	}

	public class CharacterController : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }
		public bool detectCollisions { get; set; } = true;
		public bool isGrounded { get; private set; }
		public override Bounds bounds { get { return WorldBounds(center, new Vector3(2f * radius, height, 2f * radius)); } }

		// Moves the transform by the full motion, as nothing is there to collide with; grounded
		// unless the last move went up.
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position = transform.position + motion;
			isGrounded = motion.y <= 0f;
			return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
		}
	}

	public enum CollisionFlags { None, Below }

	public struct JointLimits
	{
		public float min { get; set; }
		public float max { get; set; }
	}

	public struct SoftJointLimit
	{
		public float limit { get; set; }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
		public Vector3 anchor { get; set; }
		public Vector3 connectedAnchor { get; set; }
		public Vector3 axis { get; set; } = Vector3.right;
		public bool autoConfigureConnectedAnchor { get; set; } = true;
	}

	public class FixedJoint : Joint { }

	public class HingeJoint : Joint
	{
		public JointLimits limits { get; set; }
		public bool useLimits { get; set; }
	}

	public class ConfigurableJoint : Joint
	{
		public SoftJointLimit lowAngularXLimit { get; set; }
		public SoftJointLimit highAngularXLimit { get; set; }
		public Vector3 secondaryAxis { get; set; } = Vector3.up;
		public Vector3 targetVelocity { get; set; }
	}

	public struct WheelFrictionCurve
	{
		public float stiffness { get; set; }
	}

	public struct WheelHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float force { get; set; }
	}

	// No ground is ever touched: the wheel rests at its centre and reports no hit.
	public class WheelCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float mass { get; set; } = 20f;
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public float steerAngle { get; set; }
		public WheelFrictionCurve sidewaysFriction { get; set; } = new WheelFrictionCurve { stiffness = 1f };
		/// <summary>
		/// rpm stays 0 in this stub whatever motorTorque or brakeTorque is set, unlike Unity, where
		/// torque spins the wheel.
		/// </summary>
		public float rpm { get { return 0f; } }
		public bool isGrounded { get { return false; } }
		public bool GetGroundHit(out WheelHit hit) { hit = default(WheelHit); return false; }
		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			// The pose here is the centre with only the steer angle applied, unlike Unity, which
			// also moves the wheel along its suspension and adds its rolling spin.
			pos = transform.localToWorldMatrix.MultiplyPoint3x4(center);
			quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
		}
		public void ConfigureVehicleSubsteps(float speedThreshold, int stepsBelowThreshold, int stepsAboveThreshold) { }
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public float distance { get; set; }
	}

	public static class Physics
	{
		/// <summary>
		/// In this stub, the overlap queries return an empty array and the casts report no hit
		/// whatever is in range, unlike Unity, which tests them against the scene's colliders.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { return new Collider[0]; }
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { return new Collider[0]; }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { return new RaycastHit[0]; }
	}
}
