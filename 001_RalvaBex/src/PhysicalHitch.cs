using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents the status of a hitch.
/// </summary>
public enum HitchStatus
{
	/// <summary>
	/// The hitch is not linked nor trying to link.
	/// </summary>
	Free,

	/// <summary>
	/// The hitch is currently trying to link. 
	/// </summary>
	Linking,

	/// <summary>
	/// The hitch is linked to an attachment.
	/// </summary>
	Linked,

	/// <summary>
	/// The hitch is currently trying to unlink. 
	/// </summary>
	Unlinking
}

/// <summary>
/// Physical hitch.
/// </summary>
[RequireComponent(typeof(Collider))]
public class PhysicalHitch : MonoBehaviour
{
	/// <summary>
	/// Link event.
	/// </summary>
	public delegate void LinkAction(PhysicalHitch source, AttachmentConnector attachment);

	/// <summary>
	/// Event triggered when an attachment enters the range of a link.
	/// </summary>
	/// <param name="source">source of event</param>
	/// <param name="attachmentConnector">the attachment that triggered the event</param>
	public static event LinkAction OnAttachmentEnteredRange;

	/// <summary>
	/// Event triggered when an attachment leaves the range of a link.
	/// </summary>
	/// <param name="source">source of event</param>
	/// <param name="attachmentConnector">the attachment that triggered the event</param>
	public static event LinkAction OnAttachmentLeftRange;

	/// <summary>
	/// Event triggered when an attachment begins linking to the hitch.
	/// </summary>
	/// <param name="source">source of event</param>
	/// <param name="attachmentConnector">the attachment that triggered the event</param>
	public static event LinkAction OnLinkStart;

	/// <summary>
	/// Event triggered when an attachment properly links to the hitch.
	/// </summary>
	/// <param name="source">source of event</param>
	/// <param name="attachmentConnector">the attachment that triggered the event</param>
	public static event LinkAction OnLinked;

	/// <summary>
	/// Event triggered when an attachment properly unlinks from the hitch.
	/// </summary>
	/// <param name="source">source of event</param>
	/// <param name="attachmentConnector">the attachment that triggered the event</param>
	public static event LinkAction OnUnlinked;

	/// <summary>
	/// Event triggered when an attachment fails to link to the hitch.
	/// </summary>
	/// <param name="source">source of event</param>
	/// <param name="attachmentConnector">the attachment that triggered the event</param>
	public static event LinkAction OnLinkFailed;

	/// <summary>
	/// The type of hitch. If Three Point Hitch is used, ThreePointHitchController script is also required.
	/// </summary>
	[Tooltip("The type of hitch. If Three Point Hitch is used, ThreePointHitchController script is also required.")]
	[SerializeField]
	public HitchType hitchType;

	/// <summary>
	/// Reference to script, only required if using specific Hitch Type.
	/// </summary>
	[Tooltip("Reference to script, only required if using specific Hitch Type.")]
	[SerializeField]
	private ThreePointHitchController ThreePointHitchController;

	/// <summary>
	/// Reference to rigidbody that the joint will attach to upon connection.
	/// </summary>
	[Tooltip("Reference to rigidbody that the joint will attach to upon connection.")]
	[SerializeField]
	private Rigidbody Rigidbody;

	/// <summary>
	/// Reference to component containing settings of joint to be created.
	/// </summary>
	[Tooltip("Reference to component containing settings of joint to be created.")]
	[SerializeField]
	private Joint JointTemplate;

	/// <summary>
	/// Audio ID to play upon attach.
	/// </summary>
	[Space]
	[Tooltip("Audio ID to play upon attach.")]
	[SerializeField]
	private string audioIDOnAttach;

	/// <summary>
	/// Audio ID to play upon detach.
	/// </summary>
	[Tooltip("Audio ID to play upon detach.")]
	[SerializeField]
	private string audioIDOnDetach;

	/// <summary>
	/// List of compatible attachments in close proximity to this hitch.
	/// </summary>
	private List<AttachmentConnector> nearbyCompatibleAttachments = new List<AttachmentConnector>();

	/// <summary>
	/// The joint holding the attachment and the vehicle.
	/// </summary>
	private Joint linkJoint;

	/// <summary>
	/// Reference to the current linking coroutine.
	/// </summary>
	private Coroutine currentLinkRoutine;

	/// <summary>
	/// Identifier of the current linking routine; changing it makes a running routine stop.
	/// </summary>
	private int linkRoutineId;

	/// <summary>
	/// Reference to the attachment currently linked to this hitch.
	/// </summary>
	public AttachmentConnector Connector { get; private set; }

	/// <summary>
	/// Reference to the link action of this hitch.
	/// </summary>
	private AttachmentAction actionHitch;

	/// <summary>
	/// Status of the hitch.
	/// </summary>
	public HitchStatus Status { get; private set; }

	/// <summary>
	/// The maximum time in which the linking routine keeps trying the link.
	/// </summary>
	[Header("Linking Mechanics")]
	[Tooltip("Maximum time for linking routine to keep trying.")]
	[SerializeField]
	private float LinkingTimeout = 5f;

	/// <summary>
	/// Maximum distance the attachment & hitch can be apart before aborting the link routine.
	/// </summary>
	[Tooltip("Maximum distance attachment & hitch can be apart before aborting link routine.")]
	[SerializeField]
	private float LinkingThreshold = 0.01f;

	/// <summary>
	/// The speed at which the linking force will reach 100%.
	/// </summary>
	[Space]
	[Tooltip("Speed at which the linking force will be at full power.")]
	[SerializeField]
	private float ForceAttack = 1f;

	/// <summary>
	/// The maximum force that will be applied when the link force is at 100%.
	/// </summary>
	[Space]
	[Tooltip("The higher this force, the stronger the pull of the attachment to the hitch will be.")]
	[SerializeField]
	private float LinkingForce = 50f;

	/// <summary>
	/// The amount of drag applied to the rigidbody hitched.
	/// </summary>
	[Tooltip("Amount of drag applied to the rigidbody during linking routine.")]
	[SerializeField]
	private float LinkingDrag = 10f;

	/// <summary>
	/// The amount of angular drag applied to the rigidbody hitched.
	/// </summary>
	[Tooltip("Amount of angular drag applied to the rigidbody during linking routine.")]
	[SerializeField]
	private float LinkingAngularDrag = 10f;

	/// <summary>
	/// The attachment data of the vehicle.
	/// </summary>
	public PlayerVehicleAttachmentController Owner { get; private set; }

	/// <summary>
	/// Hitch enabled toggle
	/// </summary>
	private bool isHitchEnabled = true;

	/// <summary>
	/// When set, disable the hitch from all events
	/// </summary>
	public bool IsHitchEnabled
	{
		// Write-only. Disabling stops range tracking and nearest-attachment queries, but a link
		// already made is kept.
		set
		{
			isHitchEnabled = value;
		}
	}

	/// <summary>
	/// Initialize the physcial hitch
	/// </summary>
	/// <param name="owner">the owner of this hitch</param>
	public void Initialize(PlayerVehicleAttachmentController owner)
	{
		Owner = owner;
	}

	/// <summary>
	/// Triggered when another collidier enters the collider of this hitch's trigger.
	/// </summary>
	/// <param name="other">The other collision</param>
	private void OnTriggerEnter(Collider other)
	{
		if (!isHitchEnabled)
		{
			return;
		}

		if (other.CompareTag("Physical Attachment"))
		{
			AttachmentConnector attachmentConnector = other.GetComponent<AttachmentConnector>();

			if (attachmentConnector != null && attachmentConnector.SupportsHitch(hitchType))
			{
				// The list can take the same connector twice if the trigger enters again without
				// an exit; one exit then removes only one entry.
				nearbyCompatibleAttachments.Add(attachmentConnector);
				attachmentConnector.onDisabled += OnAttachmentDisabled;

				// The owner is told about every range change and must already be set through
				// Initialize before any trigger fires.
				Owner.OnHitchConnectorEvent();

				if (OnAttachmentEnteredRange != null)
				{
					OnAttachmentEnteredRange(this, attachmentConnector);
				}
			}
		}
	}

	/// <summary>
	/// Triggered when another collidier leaves the collider of this hitch's trigger.
	/// </summary>
	/// <param name="other">The other collision</param>
	private void OnTriggerExit(Collider other)
	{
		if (!isHitchEnabled)
		{
			return;
		}

		if (other.CompareTag("Physical Attachment"))
		{
			AttachmentConnector attachmentConnector = other.GetComponent<AttachmentConnector>();

			if (attachmentConnector != null && attachmentConnector.SupportsHitch(hitchType))
			{
				nearbyCompatibleAttachments.Remove(attachmentConnector);
				attachmentConnector.onDisabled -= OnAttachmentDisabled;

				Owner.OnHitchConnectorEvent();

				if (OnAttachmentLeftRange != null)
				{
					OnAttachmentLeftRange(this, attachmentConnector);
				}
			}
		}
	}

	/// <summary>
	/// Callback triggered when an attachment is disabled.
	/// </summary>
	/// <param name="attachmentConnector">reference to attachment</param>
	private void OnAttachmentDisabled(AttachmentConnector attachmentConnector)
	{
		// A disabled attachment never sends a trigger exit, so it is removed here to keep the list
		// from holding it.
		if (attachmentConnector != null && attachmentConnector.SupportsHitch(hitchType))
		{
			nearbyCompatibleAttachments.Remove(attachmentConnector);
			attachmentConnector.onDisabled -= OnAttachmentDisabled;

			Owner.OnHitchConnectorEvent();

			if (OnAttachmentLeftRange != null)
			{
				OnAttachmentLeftRange(this, attachmentConnector);
			}
		}
	}

	/// <summary>
	/// Begin attach to the closest compatible attachment instantly.
	/// </summary>
	/// <param name="attachmenConnector">attachment</param>
	public void HitchAttachInstant(AttachmentConnector attachmenConnector)
	{
		AttachmentConnector nearestAttachment = attachmenConnector;

		bool isValid = true;

		if (Status != HitchStatus.Free)
		{
			isValid = false;
		}
		else if (Owner.ConnectedAttachment != null)
		{
			isValid = false;
		}
		else if (nearestAttachment == null)
		{
			isValid = false;
		}

		if (!isValid)
		{
			return;
		}

		if (nearestAttachment != null)
		{
			// Runs without a callback; the caller gets no notice of failure.
			_ = StartCoroutine(TryLinkInstant(nearestAttachment));
		}
	}

	/// <summary>
	/// Begin attach to the closest compatible attachment.
	/// </summary>
	/// <param name="onFinished">on finished callback</param>
	public void HitchAttach(Action onFinished)
	{
		AttachmentConnector nearestAttachment = GetNearestCompatibleAttachment();

		bool isValid = true;
		if (Status != HitchStatus.Free)
		{
			isValid = false;
		}
		else if (Owner.ConnectedAttachment != null)
		{
			isValid = false;
		}
		else if (nearestAttachment == null)
		{
			isValid = false;
		}

		if (!isValid)
		{
			// The callback still runs when the link is refused, so callers always get exactly one
			// completion.
			onFinished?.Invoke();
			return;
		}

		if (nearestAttachment != null)
		{
			_ = StartCoroutine(TryLink(nearestAttachment, onFinished));
		}
	}

	/// <summary>
	/// Begin detach from the closest compatible attachment instantly.
	/// </summary>
	public void HitchDetachInstant()
	{
		AttachmentConnector nearestAttachment = GetNearestCompatibleAttachment();

		bool isValid = true;

		if (Status == HitchStatus.Free)
		{
			isValid = false;
		}
		else if (nearestAttachment == null)
		{
			isValid = false;
		}
		else if (Owner.ConnectedAttachment != nearestAttachment.owner)
		{
			isValid = false;
		}

		if (!isValid)
		{
			return;
		}

		TryUnlinkInstant();
	}

	/// <summary>
	/// Begin detach from the closest compatible attachment.
	/// </summary>
	/// <param name="onFinished">on finished callback</param>
	public void HitchDetach(Action onFinished)
	{
		AttachmentConnector nearestAttachment = GetNearestCompatibleAttachment();

		bool isValid = true;
		if (Status == HitchStatus.Free)
		{
			isValid = false;
		}
		else if (nearestAttachment == null)
		{
			isValid = false;
		}
		else if (Owner.ConnectedAttachment != nearestAttachment.owner)
		{
			isValid = false;
		}

		if (!isValid)
		{
			onFinished?.Invoke();
			return;
		}

		switch (Status)
		{
			case HitchStatus.Linking:

				// Detaching while a link is still in progress cancels it instead of unlinking.
				CancelLink();
				onFinished?.Invoke();

				break;
			case HitchStatus.Unlinking:

				onFinished?.Invoke();

				break;
			case HitchStatus.Linked:

				_ = StartCoroutine(TryUnlink(onFinished));

				break;
			default:
				onFinished?.Invoke();
				break;
		}
	}

	/// <summary>
	/// Return the nearest compatible attachment to this hitch.
	/// </summary>
	/// <returns>nearest compatible attachment</returns>
	public AttachmentConnector GetNearestCompatibleAttachment()
	{
		if (!isHitchEnabled)
		{
			return null;
		}

		// While linked, the current connector is always reported as nearest.
		if (Connector != null)
		{
			return Connector;
		}

		AttachmentConnector nearestAttachment = null;
		float minDistance = float.MaxValue;

		foreach (AttachmentConnector attachment in nearbyCompatibleAttachments)
		{
			// Squared distance is enough for comparing and avoids a square root.
			float distance = Vector3.SqrMagnitude(attachment.transform.position - transform.position);

			if (nearestAttachment == null || distance < minDistance)
			{
				nearestAttachment = attachment;
				minDistance = distance;
			}
		}

		return nearestAttachment;
	}

	/// <summary>
	/// Gets the compatible attachments to this hitch among the vehicle's attachments.
	/// </summary>
	/// <returns>The compatible attachment.</returns>
	public AttachmentConnector GetCompatibleAttachment()
	{
		if (Connector != null)
		{
			return Connector;
		}

		AttachmentConnector nearestAttachment = null;
		float minDistance = float.MaxValue;

		// This scans every attachment the equipment manager knows about, not only those in range.
		foreach (VehicleAttachment attachment in SingleSceneSingleton<EquipmentManager>.Instance.attachments)
		{
			float distance = Vector3.SqrMagnitude(attachment.Connector.transform.position - transform.position);

			if (nearestAttachment == null || distance < minDistance)
			{
				nearestAttachment = attachment.Connector;
				minDistance = distance;
			}
		}

		return nearestAttachment;
	}

	/// <summary>
	/// Try to set the height of this hitch if it's a three-point hitch.
	/// </summary>
	/// <param name="height">height value</param>
	public void TrySetHitchHeight(float height)
	{
		// This relies on the enum order, where every three-point category is at or above
		// Category1.
		if (hitchType >= HitchType.ThreePointHitchCategory1 && ThreePointHitchController != null)
		{
			ThreePointHitchController.SetHeight(height);
		}
	}

	/// <summary>
	/// Routine to instantly trigger the Link run the link to the desired attachment.
	/// </summary>
	/// <param name="attachment">attachment</param>
	public IEnumerator TryLinkInstant(AttachmentConnector attachment)
	{
		Status = HitchStatus.Linking;

		// Waits a frame so listeners of OnLinkStart see the Linking status first.
		yield return null;

		OnLinkStart?.Invoke(this, attachment);

		bool didLink = false;

		TryLinkInstant(attachment, (linkSuccess) =>
		{
			didLink = linkSuccess;
		});

		// currentLinkRoutine is not set on this path, so this only waits one more frame.
		yield return currentLinkRoutine;

		if (hitchType >= HitchType.ThreePointHitchCategory1 && ThreePointHitchController != null && didLink)
		{
			ThreePointHitchController.SetHeightInstant(attachment.owner.HitchPostLinkHeight);
		}

		if (didLink)
		{
			Owner.SetConnectedAttachment(attachment.owner);
		}
	}


	/// <summary>
	/// Routine to trigger the Link run the link to the desired attachment.
	/// </summary>
	/// <param name="attachment">attachment</param>
	public IEnumerator TryLink(AttachmentConnector attachment, Action onFinished)
	{
		Status = HitchStatus.Linking;
		attachment.IsLinking = true;

		OnLinkStart?.Invoke(this, attachment);

		bool didLink = false;

		currentLinkRoutine = StartCoroutine(TryLinkRoutine(attachment, (linkSuccess) =>
		{
			didLink = linkSuccess;
		}));

		yield return currentLinkRoutine;

		if (hitchType >= HitchType.ThreePointHitchCategory1 && ThreePointHitchController != null)
		{
			// The lifter always returns to the pre-link height first, even after a failed link,
			// and is raised to the post-link height only after a success.
			yield return ThreePointHitchController.SetHeightRoutine(attachment.owner.HitchPreLinkHeight);

			if (didLink)
			{
				ThreePointHitchController.SetHeight(attachment.owner.HitchPostLinkHeight);
			}
		}

		if (didLink)
		{
			Owner.SetConnectedAttachment(attachment.owner);
		}

		onFinished?.Invoke();
	}

	/// <summary>
	/// Cancel this linking routine if it's currently running.
	/// </summary>
	public void CancelLink()
	{
		if (currentLinkRoutine != null)
		{
			linkRoutineId++;
			currentLinkRoutine = null;

			// A cancel reports failure with a null attachment; LinkingEventHandle matches it through
			// the hitch that started the link.
			OnLinkFailed?.Invoke(this, null);
		}

		Status = HitchStatus.Free;

		// Cancelling also clears the owner's connected attachment.
		Owner.SetConnectedAttachment(null);
	}

	/// <summary>
	/// Routine to instantly trigger the Unlink to the connected attachment.
	/// </summary>
	public void TryUnlinkInstant()
	{
		if (Connector == null)
		{
			return;
		}

		if (Connector.owner == null)
		{
			return;
		}

		Status = HitchStatus.Unlinking;

		Connector.owner.ResetActionStates();

		if (ThreePointHitchController != null)
		{
			ThreePointHitchController.SetHeightInstant(Connector.owner.HitchPreLinkHeight);
		}

		Unlink(Connector);
		Owner.SetConnectedAttachment(null);	
	}

	/// <summary>
	/// Routine to trigger the Unlink to the connected attachment.
	/// </summary>
	public IEnumerator TryUnlink(Action onFinished)
	{
		Status = HitchStatus.Unlinking;

		// Action states are reset before lowering, so tools stop before they detach.
		Connector.owner.ResetActionStates();

		yield return null;

		if (hitchType >= HitchType.ThreePointHitchCategory1 && ThreePointHitchController != null)
		{
			yield return ThreePointHitchController.SetHeightRoutine(Connector.owner.HitchPreLinkHeight);
		}

		// The joint is kept until the attachment finishes its animations.
		yield return Connector.owner.WaitForAnimations();

		Unlink(Connector);
		Owner.SetConnectedAttachment(null);
		onFinished?.Invoke();
	}

	/// <summary>
	/// Try to link instantly the desired attachment.
	/// </summary>
	/// <param name="target">attachment</param>
	/// <param name="callback">on finished callback</param>
	private void TryLinkInstant(AttachmentConnector target, Action<bool> callback)
	{
		bool linkSuccess = false;

		float linkTime = Time.time;// Store the time at which the linking was attempted
		Rigidbody targetRigidbody = target.owner.Rigidbody;// Cache the attachment rigidbody for performance		

		float originalDrag = targetRigidbody.drag;
		float originalAngularDrag = targetRigidbody.angularDrag;

		try
		{
			// Give a high level of drag to the attachment, to reduce vibrating forces upon linking
			targetRigidbody.drag = LinkingDrag;
			targetRigidbody.angularDrag = LinkingAngularDrag;

			target.IsLinking = true;

			// Move the attachment into position to hook up (instant, not over time)
			target.MatchRotation(transform, AttachmentConnector.MatchMode.Instant, 1f);

			Link(target); // Link to the hitch
			linkSuccess = true; // Link successful
		}
		finally // This stage will always be run. This is where cleanup / relevant events invokes. It stands for "Finally"
		{
			// Restore the default drag values for the attachment
			targetRigidbody.drag = originalDrag;
			targetRigidbody.angularDrag = originalAngularDrag;
			target.IsLinking = false;

			// Invoke any subscribed events
			if (!linkSuccess)
			{
				Status = HitchStatus.Free;
				OnLinkFailed?.Invoke(this, target);
			}

			callback?.Invoke(linkSuccess);
		}
	}

	/// <summary>
	/// Routine to trigger the Link to the desired attachment.
	/// </summary>
	/// <param name="target">attachment</param>
	/// <param name="callback">on finished callback</param>
	private IEnumerator TryLinkRoutine(AttachmentConnector target, Action<bool> callback)
	{
		WaitForFixedUpdate waitForFixedUpdate = new WaitForFixedUpdate();

		int routineId = ++linkRoutineId;

		bool linkSuccess = false;

		float PositionDistance = 0;

		float linkTime = Time.time; // Store the time at which the linking was attempted
		Rigidbody targetRigidbody = target.owner.Rigidbody; // Cache the attachment rigidbody for performance

		float originalDrag = targetRigidbody.drag;
		float originalAngularDrag = targetRigidbody.angularDrag;

		try
		{
			// Give a high level of drag to the attachment, to reduce bouncing
			targetRigidbody.drag = LinkingDrag;
			targetRigidbody.angularDrag = LinkingAngularDrag;

			do // Keep moving the attachment towards the hitch until successful
			{
				// Exit if linking routine took too long
				float time = (Time.time - linkTime);
				// Stopping on timeout still runs the finally block, which reports failure and
				// frees the hitch.
				if (time >= LinkingTimeout)
				{
					yield break;
				}

				// Calculate attraction force and direction towards the hitch
				float curve = 1f - Mathf.Exp(-ForceAttack * time);

				target.MatchPosition(transform, AttachmentConnector.MatchMode.Force, LinkingForce * curve);

				yield return waitForFixedUpdate;

				if (routineId != linkRoutineId)
				{
					yield break;
				}

				// Distance is measured after the physics step, so at least one push is always
				// applied.
				PositionDistance = Vector3.Distance(target.transform.position, transform.position);
			}
			while (PositionDistance > LinkingThreshold);

			Link(target); // Link to the hitch
			linkSuccess = true; // Successful link
		}
		finally // This stage will always be run. This is where cleanup / relevant events invokes. It stands for "Finally"
		{
			// Restore the default drag values for the attachment
			targetRigidbody.drag = originalDrag;
			targetRigidbody.angularDrag = originalAngularDrag;
			target.IsLinking = false;

			// Invoke any subscribed events
			if (!linkSuccess && routineId == linkRoutineId)
			{
				Status = HitchStatus.Free;
				OnLinkFailed?.Invoke(this, target);
			}

			callback?.Invoke(linkSuccess);
		}
	}

	/// <summary>
	/// Links the attachment
	/// </summary>
	/// <param name="target">attachment</param>
	private void Link(AttachmentConnector target)
	{
		// Important for Fixed Joints - Lock their rotation together
		if (JointTemplate is FixedJoint)
		{
			target.MatchRotation(transform, AttachmentConnector.MatchMode.Instant);
		}

		// Ensure that the attachment will never "bounce off" after connection
		target.MatchPosition(transform, AttachmentConnector.MatchMode.Instant);

		// Create a copy of the Joint template so we can apply it to the hitch
		linkJoint = Rigidbody.gameObject.AddComponent(JointTemplate.GetType()) as Joint;
		linkJoint.GetCopyOf(JointTemplate);

		// Set Joint position and connect the attachment rigidbody to it
		linkJoint.autoConfigureConnectedAnchor = false;
		linkJoint.connectedBody = target.owner.Rigidbody;
		linkJoint.anchor = Rigidbody.transform.worldToLocalMatrix.MultiplyPoint(transform.position);
		linkJoint.connectedAnchor = target.owner.Rigidbody.transform.worldToLocalMatrix.MultiplyPoint(target.transform.position);

		// Configurable Joints can be locked down horizontally, so that the attachment is able to turn in only one axis!
		if (linkJoint is ConfigurableJoint connectedJoint)
		{
			// Important for Configurable Joint's Y-axis rotation
			connectedJoint.axis = Vector3.up;

			// Important for Configurable Joint's X-axis rotation - Cover in case the attachment is loaded on a steep hill
			connectedJoint.secondaryAxis = Vector3.right;

			// Unwrap angle values, should be less than 180 degrees
			float connectedJointAngle = (Quaternion.Inverse(Rigidbody.rotation) * connectedJoint.connectedBody.rotation).eulerAngles.y;
			if (connectedJointAngle > 180)
			{
				connectedJointAngle -= 360;
			}

			SoftJointLimit lowAngularXLimit = connectedJoint.lowAngularXLimit;
			SoftJointLimit highAngularXLimit = connectedJoint.highAngularXLimit;

			// The limits are offset by the current yaw so the joint sits at zero inside a ±90°
			// swing; at a yaw of 10° they become -100 and 80.
			lowAngularXLimit.limit = -90 - connectedJointAngle;
			highAngularXLimit.limit = 90 - connectedJointAngle;

			connectedJoint.lowAngularXLimit = lowAngularXLimit;
			connectedJoint.highAngularXLimit = highAngularXLimit;
		}

		// Lock the second link of Three Point Hitch, so we can use the lifter linkage reliably to lift implement
		if (hitchType >= HitchType.ThreePointHitchCategory1 && ThreePointHitchController != null)
		{
			ThreePointHitchController.SetTopLink(target.needsTopLinkConnected);
		}

		// Finalise connection
		Connector = target; // Store a reference to the attachment we are connect to
		RFSUtil.AudioPlay(audioIDOnAttach, transform); // Make a sound!

		target.Link(this); // Call connection on the attachment script

		// Status turns Linked only after listeners run, so handlers still see Linking.
		OnLinked?.Invoke(this, target);
		Status = HitchStatus.Linked;
	}

	/// <summary>
	/// Unlinks the attachment
	/// </summary>
	/// <param name="target">attachment</param>
	private void Unlink(AttachmentConnector target)
	{
		// Get rid of the Joint
		Destroy(linkJoint);
		linkJoint = null;
		Connector = null; // We should have no references attached to this hitch

		RFSUtil.AudioPlay(audioIDOnDetach, transform); // Play a different sound!

		target.UnLink(this);
		OnUnlinked?.Invoke(this, target);

		Status = HitchStatus.Free;
	}
}
