/*
 * Tracks whether the eye-tracker gaze point falls on this UI element and raises OnGazeFocusEvent
 * when that state changes. Each frame with a recent gaze sample, Update turns the element's
 * RectTransform corners into a viewport rectangle, optionally widens it by a margin, and tests the
 * gaze point against it. All instances share a static registry. An element is denied focus while
 * any other registered element reports HasFocus, so an element that already holds focus keeps it
 * over one the gaze enters later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.UI;
using Tobii.Gaming;


public class GazeAwareUI : MonoBehaviour {

	/// <summary>
	/// Raised only when HasFocus differs from the value last reported, not on every frame.
	/// </summary>
	public event OnGazeFocus OnGazeFocusEvent;
	public delegate void OnGazeFocus(bool hasFocus);

	/// <summary>
	/// Margin added around the bounds, as a fraction of the rectangle's smaller side; at 0 the
	/// bounds match the element exactly.
	/// </summary>
	private float AdditionalEyetrackingMarginScale;
	private RectTransform rect;

	/// <summary>
	/// Focus value last passed to the event; Update compares it with HasFocus to detect a change.
	/// </summary>
	private bool hadFocus;
	/// <summary>
	/// Every instance adds itself here in Awake and removes itself in OnDestroy.
	/// </summary>
	private static List<GazeAwareUI> _GazeAwareUIList;

	public bool HasFocus { get; set; }
	/// <summary>
	/// Bounds from the latest update in viewport units, where 0 to 1 spans the screen on each axis.
	/// </summary>
	public Rect CurrentBounds { get; set; }

	/// <summary>
	/// Wraps the live shared list rather than a snapshot. At least one instance must have run Awake
	/// first, because the list is created there.
	/// </summary>
	public static ReadOnlyCollection<GazeAwareUI> GetGazeAwareUIElements() {
		return _GazeAwareUIList.AsReadOnly();
	}

	private void Awake() {
		rect = GetComponent<RectTransform>();
		if (_GazeAwareUIList == null) {
			_GazeAwareUIList = new List<GazeAwareUI>();
		}
		_GazeAwareUIList.Add(this);
	}

	private void OnDestroy() {
		if (_GazeAwareUIList != null) {
			_GazeAwareUIList.Remove(this);
		}
	}

	private void Update() {
		GazePoint gazePoint = TobiiAPI.GetGazePoint();
		// Without a recent sample, focus and bounds keep their previous values and no event fires.
		if (gazePoint.IsRecent() == false) {
			return;
		}

		UpdateFocus(gazePoint);
		if (hadFocus != HasFocus) {
			hadFocus = HasFocus;
			TriggerOnGazeFocusEvent(HasFocus);
		}
	}

	private void TriggerOnGazeFocusEvent(bool hasFocus) {
		if (OnGazeFocusEvent != null) {
			OnGazeFocusEvent(hasFocus);
		}
	}

	private void UpdateFocus(GazePoint currentGazePoint) {
		CurrentBounds = GetViewportBounds();
		HasFocus = CurrentBounds.Contains(currentGazePoint.Viewport);
		// Other elements' HasFocus may come from this frame or the last one, depending on the
		// order in which Unity updates them.
		if (IsOnlyOneWithFocus() == false) {
			HasFocus = false;
		}
	}

	private bool IsOnlyOneWithFocus() {
		for (int i = 0; i < _GazeAwareUIList.Count; i++) {
			if (_GazeAwareUIList[i] == this) {
				continue;
			}

			if (_GazeAwareUIList[i].HasFocus == true) {
				return false;
			}
		}
		return true;
	}

	private Rect GetViewportBounds() {
		Vector4 worldSpaceBounds = RectTransformBounds(rect);
		Vector2 bounds1 = new Vector2(worldSpaceBounds.x, worldSpaceBounds.y);
		Vector2 bounds2 = new Vector2(worldSpaceBounds.z, worldSpaceBounds.w);
		return CalculateViewportBounds(GetComponentInParent<Canvas>(), AdditionalEyetrackingMarginScale, bounds1, bounds2);
	}

	private Rect CalculateViewportBounds(Canvas canvas, float additionalEyetrackingMarginScale, Vector2 areaWorldSpaceMin, Vector2 areaWorldSpaceMax)
	{
		var worldSpaceBounds = new Rect(areaWorldSpaceMin.x, areaWorldSpaceMin.y, areaWorldSpaceMax.x - areaWorldSpaceMin.x, areaWorldSpaceMax.y - areaWorldSpaceMin.y);

		// no canvas rendering is happening to screen
		if ((canvas != null) && (canvas.worldCamera != null)) {
			Camera camera = canvas.worldCamera;
			Vector3 screenSpaceMax = camera.WorldToScreenPoint(worldSpaceBounds.position + worldSpaceBounds.size);
			worldSpaceBounds.position = camera.WorldToScreenPoint(worldSpaceBounds.position);
			worldSpaceBounds.size = new Vector2(screenSpaceMax.x, screenSpaceMax.y) - worldSpaceBounds.position;
		}
		// Example: a 200 by 100 pixel rectangle with scale 0.1 gets a margin of 10, so it grows by
		// 10 pixels on every side before being divided by the screen size into viewport units.
		var additionalEyetrackingMargin = Mathf.Min(worldSpaceBounds.width, worldSpaceBounds.height) * additionalEyetrackingMarginScale;
		return new Rect((worldSpaceBounds.position.x - additionalEyetrackingMargin) / Screen.width, (worldSpaceBounds.position.y - additionalEyetrackingMargin) / Screen.height, (worldSpaceBounds.width + additionalEyetrackingMargin * 2) / Screen.width, (worldSpaceBounds.height + additionalEyetrackingMargin * 2) / Screen.height);
	}

	private Vector4 RectTransformBounds(RectTransform rt) {
		Vector4 bounds = new Vector4();

		// Get the corners of the RectTransform.
		Vector3[] worldSpaceCorners = new Vector3[4];
		rt.GetWorldCorners(worldSpaceCorners);
		// Taking the min and max over all four corners gives an axis-aligned box even if the
		// element is rotated.
		bounds.x = Mathf.Min(worldSpaceCorners[0].x, worldSpaceCorners[1].x, worldSpaceCorners[2].x, worldSpaceCorners[3].x);
		bounds.y = Mathf.Min(worldSpaceCorners[0].y, worldSpaceCorners[1].y, worldSpaceCorners[2].y, worldSpaceCorners[3].y);
		bounds.z = Mathf.Max(worldSpaceCorners[0].x, worldSpaceCorners[1].x, worldSpaceCorners[2].x, worldSpaceCorners[3].x);
		bounds.w = Mathf.Max(worldSpaceCorners[0].y, worldSpaceCorners[1].y, worldSpaceCorners[2].y, worldSpaceCorners[3].y);

		return bounds;
	}
}
