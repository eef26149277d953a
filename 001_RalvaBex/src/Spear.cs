/*
 * Attaches a Bale to this object's ConfigurableJoint when the bale enters the trigger, and
 * releases it when that same bale leaves. Each physics step the joint is given a target velocity
 * taken from the spear's own movement.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(ConfigurableJoint))]
public class Spear : MonoBehaviour
{
	public Bale spearedBale;
	public Collider Collider;
	public Transform balePlacementPoint;
    ConfigurableJoint joint;
	Vector3 velocity;
	Vector3 oldPosition;

    void Awake()
    {
        joint = GetComponent<ConfigurableJoint>();
        oldPosition = transform.position;

		if (balePlacementPoint == null)
			balePlacementPoint = transform.parent;
    }

	private void FixedUpdate()
	{
		// Velocity is the position change over the step. It is then turned into joint-local space.
		velocity = (transform.position - oldPosition) / Time.deltaTime;
		oldPosition = transform.position;
		joint.targetVelocity = transform.worldToLocalMatrix.MultiplyVector(velocity);
	}


	void OnTriggerEnter(Collider other)
	{
		// Only one bale is held at a time. For a collider without a Bale, GetComponent leaves this
		// null, so nothing is held.
		if(!spearedBale)
		{
			spearedBale = other.GetComponent<Bale>();

            if (spearedBale != null)
            {
				// The optional collider is switched off while a bale is held and back on in
				// OnTriggerExit.
				if (Collider)
					Collider.enabled = false;

                joint.connectedBody = spearedBale.rigidbody;
            }
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(spearedBale == other.GetComponent<Bale>())
		{
			if (Collider)
				Collider.enabled = true;

            joint.connectedBody = null;
            spearedBale = null;
		}
	}
}
