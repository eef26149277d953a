// Stand-in for UnityEngine.EventSystems: the current EventSystem keeps the selected object and sends the
// deselect and select events when it changes; the event data types and handler interfaces.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData { }

	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }

		void OnEnable() { if (current == null) current = this; }
		/// <summary>
		/// Disabling the current system leaves current null here even if another one is enabled;
		/// Unity falls back to that other enabled system.
		/// </summary>
		void OnDisable() { if (current == this) current = null; }

		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == currentSelectedGameObject) return;
			BaseEventData data = new BaseEventData();
			GameObject old = currentSelectedGameObject;
			// The new object is set before the deselect calls, so OnDeselect already sees it here;
			// Unity sets it only after them.
			currentSelectedGameObject = selected;
			if (old != null)
				foreach (MonoBehaviour m in old.GetComponents<MonoBehaviour>())
					if (m is IDeselectHandler h && m.isActiveAndEnabled) h.OnDeselect(data);
			if (selected != null)
				foreach (MonoBehaviour m in selected.GetComponents<MonoBehaviour>())
					if (m is ISelectHandler h && m.isActiveAndEnabled) h.OnSelect(data);
		}
	}
}
