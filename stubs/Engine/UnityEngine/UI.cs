// Stand-in for the engine's UI (RectTransform, Canvas, CanvasGroup, UIVertex and UnityEngine.UI widgets): stores
// values; Button clicks and Slider changes invoke their real events, Select sets the EventSystem selection.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	// A rect sized by sizeDelta around its pivot, anchored at the parent's pivot (anchoredPosition is the local x, y).
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// Anchors are not modelled, so the size is always sizeDelta, whereas Unity's rect also
		/// adds the anchors' span of the parent; sizeDelta (200, 50) with the centre pivot gives x
		/// -100, y -25.
		/// </summary>
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		// Bottom-left, top-left, top-right, bottom-right, in world space.
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			Matrix4x4 m = localToWorldMatrix;
			fourCornersArray[0] = m.MultiplyPoint3x4(new Vector3(r.x, r.y, 0f));
			fourCornersArray[1] = m.MultiplyPoint3x4(new Vector3(r.x, r.y + r.height, 0f));
			fourCornersArray[2] = m.MultiplyPoint3x4(new Vector3(r.x + r.width, r.y + r.height, 0f));
			fourCornersArray[3] = m.MultiplyPoint3x4(new Vector3(r.x + r.width, r.y, 0f));
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public struct UIVertex
	{
		public Vector3 position;
	}
}

namespace UnityEngine.UI
{
	public interface IMeshModifier
	{
		void ModifyMesh(Mesh mesh);
		void ModifyMesh(VertexHelper verts);
	}

	public class VertexHelper
	{
		readonly List<UIVertex> verts = new List<UIVertex>();
		public int currentVertCount { get { return verts.Count; } }
		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
		public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
	}

	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		/// <summary>
		/// This stub's body is empty, so nothing calls IMeshModifier.ModifyMesh. In Unity it marks
		/// the graphic for a vertex rebuild that runs the modifiers.
		/// </summary>
		public virtual void SetVerticesDirty() { }
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		float fill = 1f;
		public Sprite sprite { get; set; }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public virtual void Select()
		{
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		float min, max = 1f, current;

		public float minValue { get { return min; } set { min = value; Set(current); } }
		public float maxValue { get { return max; } set { max = value; Set(current); } }
		public float value { get { return current; } set { Set(value); } }
		public float normalizedValue
		{
			get { return min == max ? 0f : (current - min) / (max - min); }
			set { Set(min + (max - min) * Mathf.Clamp01(value)); }
		}

		void Set(float v)
		{
			v = Mathf.Clamp(v, min, max);
			if (v == current) return;
			current = v;
			onValueChanged.Invoke(v);
		}
	}

	public class Scrollbar : Selectable
	{
		float v;
		public float value { get { return v; } set { v = Mathf.Clamp01(value); } }
	}

	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Elastic, Clamped }
		public RectTransform content { get; set; }
		public MovementType movementType { get; set; } = MovementType.Elastic;
		public Scrollbar verticalScrollbar { get; set; }
		/// <summary>
		/// Only stored here; setting it moves neither content nor the scrollbar. Unity derives it
		/// from the content and viewport bounds and applies it.
		/// </summary>
		public float verticalNormalizedPosition { get; set; }
		public float horizontalNormalizedPosition { get; set; }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}
}
