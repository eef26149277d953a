using UnityEngine;

[RequireComponent(typeof(Collider))]
public class AttachmentConnector : MonoBehaviour {
	/// <summary>
	/// The type of hitch this attachment may connect to.
	/// </summary>
	[SerializeField]
	[Tooltip("Type of hitch the attachment can connect to.")]
	HitchType hitchType;

	/// <summary>
	/// Reference to the main attachment script.
	/// </summary>
	[SerializeField]
	[Tooltip("Reference to main attachment script.")]
	public VehicleAttachment owner;

	/// <summary>
	/// Indicates the attachment is connected to a hitch.
	/// </summary>
	public bool IsLinking;

	/// <summary>
	/// In case of a three point hitch, the top link is used for connecting to
	/// the top link connection point of the hitch.
	/// </summary>
	[SerializeField]
	[Tooltip("In case of three point hitch, should top link connect?")]
	public bool needsTopLinkConnected = true;

    public delegate void OnDisabled(AttachmentConnector attachmentConnector);
    public event OnDisabled onDisabled;

	#region Methods

	/// <summary>
	/// Instantly lock the attachment in place.
	/// </summary>
	/// <param name="target">Target.</param>
	public void MatchPosition (Transform target, MatchMode mode = MatchMode.Instant, float force = 1) {
		switch (mode) {
		case MatchMode.Instant:
			// The connector's local offset is rotated into world space and subtracted, because it
			// is the owner's rigidbody that moves, not the connector.
			owner.Rigidbody.transform.position = target.position + (owner.Rigidbody.transform.localToWorldMatrix.MultiplyVector (-transform.localPosition));
			break;
		case MatchMode.Force:
			// The impulse has unit direction scaled by force, regardless of distance, so it must
			// be applied repeatedly until the two points meet.
			Vector3 impulse = Vector3.Normalize (target.transform.position - transform.position);
			impulse *= force;
			owner.Rigidbody.AddForceAtPosition (impulse, this.transform.position, ForceMode.Acceleration);
			break;
		}
	}

	/// <summary>
	/// Instantly lock the attachment in rotation.
	/// </summary>
	/// <param name="target">Target.</param>
	public void MatchRotation (Transform target, MatchMode mode = MatchMode.Instant, float force = 1) {
		switch (mode) {
		case MatchMode.Instant:
			// Rotates the owner so that owner rotation times the connector's local rotation equals
			// the target rotation.
			owner.Rigidbody.transform.rotation = target.rotation * Quaternion.Inverse (transform.localRotation);
			break;
		case MatchMode.Force:
			Quaternion difference = target.transform.rotation * Quaternion.Inverse(this.transform.rotation);
			// The quaternion's vector part gives the rotation axis. Normalizing removes the
			// magnitude, so the torque does not shrink as the error drops.
			Vector3 rotation = new Vector3 (difference.x, difference.y, difference.z).normalized;
			Debug.DrawRay(owner.Rigidbody.worldCenterOfMass, rotation, Color.yellow);
			owner.Rigidbody.AddTorque(rotation * force, ForceMode.Acceleration);
			break;
		}
	}

	/// <summary>
	/// Link the specified attachment hitch connector with the specified vehicle hitch.
	/// </summary>
	/// <param name="target">Target.</param>
	public void Link (PhysicalHitch target) {
		LinkedHitch = target;
		// LinkedHitch must be set before the notification so the owner can read it during
		// OnLinked.
		owner.OnLinked (LinkedHitch);
	}

	/// <summary>
	/// Unlink the specified attachment hitch connector from the specified vehicle hitch.
	/// </summary>
	/// <param name="target">Target.</param>
	public void UnLink (PhysicalHitch target) {
		// The property is cleared first, so OnUnlinked always receives null, not the hitch that
		// was left.
		LinkedHitch = null;
		owner.OnUnlinked (LinkedHitch);
	}

	/// <summary>
	/// Gets the type of the hitch this connector may connect to.
	/// </summary>
	/// <returns>The hitch type.</returns>
	public HitchType GetHitchType () {
		return hitchType;
	}

	/// <summary>
	/// Test whether this connection supports the specified hitch type.
	/// </summary>
	/// <returns><c>true</c>, if the specified hitch type is supported by this connection, <c>false</c> otherwise.</returns>
	/// <param name="hitchType">Hitch type.</param>
	public bool SupportsHitch (HitchType hitchType) {
		return this.hitchType == hitchType;
	}

	#endregion

	#region Properties

	public PhysicalHitch LinkedHitch {
		get;
		private set;
	}

	#endregion

	#region MonoBehaviour

	/// <summary>
	/// On disabled.
	/// </summary>
	void OnDisable () {
        // Listeners, such as a hitch holding this connector, are told when it disables so they can
        // drop it.
        if (onDisabled != null) {
            onDisabled(this);
        }
    }

	#endregion

	public enum MatchMode {
		Instant,
		Force,
		Lerp
	}
}
