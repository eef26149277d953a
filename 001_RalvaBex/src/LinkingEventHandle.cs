using UnityEngine;

/// <summary>
/// Listen to link events and do actions accordingly.
/// </summary>
public class LinkingEventHandle : MonoBehaviour
{
	[SerializeField]
	private AttachmentConnector owner;

	[Space]
	[SerializeField]
	private Collider toggleCollider;

	[SerializeField]
	private Animator toggleAnimator;

	[SerializeField]
	private string toggleAnimatorName;

	/// <summary>
	/// If true, show debug logs for link event calls.
	/// </summary>
	private static bool LogEvents = true;

	/// <summary>
	/// Hitch that started linking the owner, until that link ends.
	/// </summary>
	private PhysicalHitch linkingHitch;

	/// <summary>
	/// Awake function
	/// </summary>
	private void Awake()
	{
		// Without an owner nothing is subscribed, and OnDestroy skips unsubscribing to match.
		if (owner == null)
		{
			return;
		}

		// The hitch events are static and fire for every hitch in the scene, so each handler
		// filters by owner.
		PhysicalHitch.OnAttachmentEnteredRange += OnAttachmentEnteredRange;
		PhysicalHitch.OnAttachmentLeftRange += OnAttachmentLeftRange;
		PhysicalHitch.OnLinkStart += OnLinkStart;
		PhysicalHitch.OnLinked += OnLinked;
		PhysicalHitch.OnLinkFailed += OnLinkFailed;
		PhysicalHitch.OnUnlinked += OnUnlinked;
	}

	/// <summary>
	/// On destory function
	/// </summary>
	private void OnDestroy()
	{
		if (owner == null)
		{
			return;
		}

		// These static events keep a reference to this object, so they must be detached here or a
		// destroyed handler would still be called.
		PhysicalHitch.OnAttachmentEnteredRange -= OnAttachmentEnteredRange;
		PhysicalHitch.OnAttachmentLeftRange -= OnAttachmentLeftRange;
		PhysicalHitch.OnLinkStart -= OnLinkStart;
		PhysicalHitch.OnLinked -= OnLinked;
		PhysicalHitch.OnLinkFailed -= OnLinkFailed;
		PhysicalHitch.OnUnlinked -= OnUnlinked;
	}

	/// <summary>
	/// Check if the attachment connected refers to the owner of this class.  
	/// </summary>
	/// <param name="attachment">connector</param>
	/// <returns>true if the attachment refers to the connected attachment</returns>
	private bool IsAttachmentOwner(AttachmentConnector attachment)
	{
		return owner == attachment;
	}

	/// <summary>
	/// Triggered when an attachment enters the range of a link.
	/// </summary>
	/// <param name="source">source of event</param>
	/// <param name="attachment">the attachment that triggered the event</param>
	private void OnAttachmentEnteredRange(PhysicalHitch source, AttachmentConnector attachment)
	{
		if (!IsAttachmentOwner(attachment))
		{
			return;
		}

		if (toggleAnimator != null)
		{
			// The animator flag follows range only: true on enter and false on leave.
			toggleAnimator.SetBool(toggleAnimatorName, true);
		}

		if (LogEvents)
		{
			Debug.Log(name + "OnAttachmentEnteredRange", gameObject);
		}
	}

	/// <summary>
	/// Triggered when an attachment leaves the range of a link.
	/// </summary>
	/// <param name="source">source of event</param>
	/// <param name="attachment">the attachment that triggered the event</param>
	private void OnAttachmentLeftRange(PhysicalHitch source, AttachmentConnector attachment)
	{
		if (!IsAttachmentOwner(attachment))
		{
			return;
		}

		if (toggleAnimator != null)
		{
			toggleAnimator.SetBool(toggleAnimatorName, false);
		}

		if (LogEvents)
		{
			Debug.Log(name + "OnAttachmentLeftRange", gameObject);
		}
	}

	/// <summary>
	/// Triggered when an attachment begins linking routine.
	/// </summary>
	/// <param name="source">source of event</param>
	/// <param name="attachment">the attachment that triggered the event</param>
	private void OnLinkStart(PhysicalHitch source, AttachmentConnector attachment)
	{
		if (!IsAttachmentOwner(attachment))
		{
			return;
		}

		linkingHitch = source;

		if (toggleCollider != null)
		{
			// The collider turns off as soon as linking begins, so it does not fight the pull
			// toward the hitch.
			toggleCollider.enabled = false;
		}

		if (LogEvents)
		{
			Debug.Log(name + "OnLinkStart", gameObject);
		}
	}

	/// <summary>
	/// Triggered when an attachment properly links to the hitch.
	/// </summary>
	/// <param name="source">source of event</param>
	/// <param name="attachment">the attachment that triggered the event</param>
	private void OnLinked(PhysicalHitch source, AttachmentConnector attachment)
	{
		if (!IsAttachmentOwner(attachment))
		{
			return;
		}

		if (toggleCollider != null)
		{
			toggleCollider.enabled = false;
		}

		linkingHitch = null;

		if (LogEvents)
		{
			Debug.Log(name + "OnLinked", gameObject);
		}
	}

	/// <summary>
	/// Triggered when an attachment fails to properly link to the hitch.
	/// </summary>
	/// <param name="source">source of event</param>
	/// <param name="attachment">the attachment that triggered the event</param>
	private void OnLinkFailed(PhysicalHitch source, AttachmentConnector attachment)
	{
		if (!IsAttachmentOwner(attachment) && !(attachment == null && linkingHitch != null && source == linkingHitch))
		{
			return;
		}

		linkingHitch = null;

		if (toggleCollider != null)
		{
			// A failed link turns the collider back on. CancelLink passes a null attachment, which
			// is matched through the hitch that started linking the owner.
			toggleCollider.enabled = true;
		}

		if (LogEvents)
		{
			Debug.Log(name + "OnLinkFailed", gameObject);
		}
	}

	/// <summary>
	/// Triggered when an attachment properly unlinks from the hitch.
	/// </summary>
	/// <param name="source">source of event</param>
	/// <param name="attachment">the attachment that triggered the event</param>
	private void OnUnlinked(PhysicalHitch source, AttachmentConnector attachment)
	{
		if (!IsAttachmentOwner(attachment))
		{
			return;
		}

		if (toggleCollider != null)
		{
			toggleCollider.enabled = true;
		}

		if (LogEvents)
		{
			Debug.Log(name + "OnUnlinked", gameObject);
		}
	}

}
