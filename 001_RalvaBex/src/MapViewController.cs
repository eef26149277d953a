/*
 * Drives an in-game map screen that the player scrolls with a stick or by mouse drag, under a
 * cursor fixed at the viewport center. Each enabled frame, Update finds the map point under the
 * cursor, and IsPOIInCursor highlights the nearest marker inside the cursor box, showing its title
 * and, for fields, their stats. Marker icons are placed from world X/Z by WorldToCanvasPosition in
 * UpdateMarkers, which UpdateMap runs once a MapManager exists. The selection fields and
 * inRangeMarkers are shared by IsPOIInCursor, ViewWillAppear and UpdateMarkerLocalization, which
 * swaps the legend between placing and deleting the single waypoint.
 */
using FENRIREX;
using TSInput;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using System.Runtime.CompilerServices;
using Rewired;

public class MapViewController : BaseIngameOptionsViewController
{
	[SerializeField]
	private ManualDragScrollRect scrollRect;
	[SerializeField]
	private Transform mapMarkersContainer;
	[SerializeField]
	private MapFieldStatsViewController mapFieldStatsViewController;
	[SerializeField]
	private RectTransform viewport;
	[SerializeField]
	private RectTransform cursor;
	[SerializeField]
	private TextMeshProUGUI textMarkerTitle;
	[SerializeField]
	private TSEffectsGroup effectMarkerTitleIn;
	[SerializeField]
	private TSEffectsGroup effectMarkerTitleOut;
	[SerializeField]
	private float speedMultiplier = 1;//for debug

	/// <summary>
	/// Set by OnViewEnabled and cleared by OnViewDisabled; Update does nothing while false, and
	/// Start uses it to decide whether the menu camera starts active.
	/// </summary>
	private bool isInputEnabled;
	private MapMarker currentSelectedMarker;
	private MapIcon latestSelectedMapIcon;
	/// <summary>
	/// The cursor check in Update re-runs only when the cursor's map position differs from this
	/// stored value.
	/// </summary>
	private Vector2 previousCursorPosition;
	/// <summary>
	/// True while the legend shows the set-waypoint action and false while it shows delete, so each
	/// legend Remove matches the entry that was actually added.
	/// </summary>
	private bool isShowingPlaceMarker;
	private MapMarker wayPoint;
	/// <summary>
	/// Rebuilt by IsPOIInCursor with every marker inside the cursor box; UpdateMarkerLocalization
	/// checks it for the waypoint.
	/// </summary>
	private List<MapMarker> inRangeMarkers = new List<MapMarker>();
	

	public Transform markerParent
	{
		get { return mapMarkersContainer; }
	}

	/// <summary>
	/// Waits frame by frame until the MapManager singleton and its menu camera exist, then matches
	/// the camera to the input state and stores a starting cursor position.
	/// </summary>
	private IEnumerator Start()
	{
		while (!SingleSceneSingleton<MapManager>.Exists)
			yield return null;

		while (MapManager == null || MapManager.menuMapCamera == null)
			yield return null;

		MapManager.menuMapCamera.gameObject.SetActive(isInputEnabled);

		previousCursorPosition = GetCurrentCursorPositionOnMap();       
	}

	public override void ViewWillAppear(bool animated)
	{
		base.ViewWillAppear(animated);

		if (MapManager != null && MapManager.menuMapCamera != null)
		{
			MapManager.menuMapCamera.gameObject.SetActive(true);
		}

		// Clearing the selection makes the next IsPOIInCursor treat whatever lies under the cursor
		// as new, so the title and highlight play again.
		currentSelectedMarker = null;

		if (latestSelectedMapIcon != null)
		{
			latestSelectedMapIcon.SetPingPongEffect(false);
			latestSelectedMapIcon = null;
		}

		if (effectMarkerTitleOut != null)
		{
			effectMarkerTitleOut.ResetTweensManual();
		}

		if (effectMarkerTitleIn != null)
		{
			effectMarkerTitleIn.ResetTweensManual();
		}

		GUIUtil.SetText(textMarkerTitle, string.Empty);

		if (SingleSceneSingleton<PlayerGroupManager>.Exists)
		{
			// Offsetting the content by the negated canvas position centers the player: a player
			// at canvas (200, -50) gives content localPosition (-200, 50).
			Vector3 playerPosition = PlayerGroup.GetPlayerLocation();

			Vector2 playerMarkerPosition = WorldToCanvasPosition(playerPosition);
			scrollRect.content.localPosition = -playerMarkerPosition;
		}

		// The set-waypoint entry is bound to PlaceWayPoint, and isShowingPlaceMarker records it so
		// UpdateMarkerLocalization removes the right entry when swapping.
		if (legend != null)
        {
            string actionName = "UISetWaypoint";
            legend.Add(actionName,
                new ButtonLegendSettings(0,
                RFSInput.ActiontoIconTable[actionName], true, true, true, true),
                 PlaceWayPoint);
            isShowingPlaceMarker = true;

        }

    }
    /// <summary>
    /// The cursor map position runs from 0 to the content size, so half the size is subtracted to
    /// get a centered coordinate, used as world X and Z with Y at 0. With 2000x2000 content and the
    /// cursor at (1200, 700), the waypoint is created at world (200, 0, -300).
    /// </summary>
    public void PlaceWayPoint()
    {
        Vector2 position = GetCurrentCursorPositionOnMap();
        Vector2 vSize = scrollRect.content.sizeDelta;

        Vector2 positionAnchor = new Vector2(position.x - vSize.x / 2, position.y - vSize.y / 2);

        // Only one waypoint is tracked, so an existing one is removed before the new one is made.
        if (wayPoint != null)
        {
            DestroyWayPoint();
        }

        wayPoint = MapManager.CreateNewMapMarker("map_waypoint", new Vector3(positionAnchor.x, 0, positionAnchor.y),true,false);
        wayPoint.dynamicName = TSLocalization.GetTranslation("map_waypoint", false, true);
        // UpdateMap places the new marker's icon and re-runs the cursor check so it can be
        // selected right away.
        StartCoroutine(UpdateMap());

    }

    /// <summary>
    /// DestroyWayPoint runs only if the popup's OK button is chosen; the UpdateMap coroutine starts
    /// immediately, without waiting for the answer.
    /// </summary>
    public void RemoveWayPoint()
    {
        TSPopup.PushDoubleButtonsMessageLocalized(TSPopupPriority.Default,"map_waypoint_remove_title","map_waypoint_remove_text", "common_button_ok", "common_button_cancel",
            DestroyWayPoint, null);
        StartCoroutine(UpdateMap());

    }
    private void DestroyWayPoint()
    {
        if (wayPoint != null)
        {
            Destroy(wayPoint);
        }
        // Re-running the check refreshes the selection and inRangeMarkers after the waypoint is
        // removed.
        IsPOIInCursor();
    }

   

    /// <summary>
    /// A marker counts as in range when its offset from the cursor is under half the cursor size on
    /// both axes, which is a box test. Among those markers, the smallest squared distance wins, and
    /// on a tie the earlier marker is kept. With a 64x64 cursor, an offset of (20, 30) is in range
    /// with a squared distance of 1300, but (40, 0) is not. Selection effects run only when the
    /// winner changes, and the method always returns true.
    /// </summary>
    public bool IsPOIInCursor()
    {
		Vector2 vSize = scrollRect.content.sizeDelta;
		Vector2 vCursorSize = cursor.sizeDelta * 0.5f;


		Vector2 position = GetCurrentCursorPositionOnMap();
		float closestDistance = float.MaxValue; 
		int index = -1;
		if (PlayerGroup != null && PlayerGroup.playerMovement != null)
		{
			// The list is replaced only when a player group and movement exist; otherwise the
			// previous contents stay.
			inRangeMarkers = new List<MapMarker>();
			for (int a = 0; a < MapManager.mapMarkers.Count; ++a)
			{

				// Icon anchored positions are centered on the content, so they are shifted into
				// the same 0-to-size space as the cursor.
				Vector2 abspos = MapManager.mapMarkers[a].menuMapIcon.RectTransform.anchoredPosition;
				Vector2 pos1 = CanvasPositionToMapPosition(abspos);

				float offsetX = Mathf.Abs(position.x - pos1.x);
				float offsetY = Mathf.Abs(position.y - pos1.y);
				if (offsetX < vCursorSize.x && offsetY < vCursorSize.y)
				{
					inRangeMarkers.Add(MapManager.mapMarkers[a].owner);

					float distance = offsetX * offsetX + offsetY * offsetY;
					if (distance < closestDistance)
					{
						closestDistance = distance;

						index = a;
					}
				}
			}
		}

		if (index != -1)
		{
			MapMarker closestMarker = MapManager.mapMarkers[index].owner;
			if (currentSelectedMarker != closestMarker)
			{
				currentSelectedMarker = closestMarker;
				// Farm-field marker types show stats for the field they reference; any other
				// marker hides the stats panel if it is open.
				if (closestMarker.MarkerType == "map_farm_field" || closestMarker.MarkerType == "map_player_fields")
				{
					// Stats are shown again for each new field marker, also when the panel is
					// already active.
					var farmFieldReference = currentSelectedMarker.GetComponent<MapMarkerFarmFieldReference>();
					mapFieldStatsViewController.DisplayStats(farmFieldReference.farmField);
				}
				else
				{
					if (mapFieldStatsViewController.isActive)
					{
						mapFieldStatsViewController.HideStats();
					}
				}

				string localizeText;

				// A dynamicName, which PlaceWayPoint sets on waypoints, takes precedence over the
				// marker type as the text key.
				if (!string.IsNullOrEmpty(currentSelectedMarker.dynamicName))
				{
					localizeText = currentSelectedMarker.dynamicName; //temporarily for waypoint
				}
				else
				{
					localizeText = currentSelectedMarker.MarkerType;
				}
				GUIUtil.SetTextLocalizationWithRTLCheck(textMarkerTitle, localizeText); 
				if (effectMarkerTitleIn != null)
				{
					effectMarkerTitleIn.Play(true);
				}

				// The previous icon stops pulsing before the new one starts, so at most one icon
				// pulses.
				if (latestSelectedMapIcon != null)
				{
					latestSelectedMapIcon.SetPingPongEffect(false);
					latestSelectedMapIcon = null;
				}

				latestSelectedMapIcon = MapManager.mapMarkers[index].menuMapIcon;
				latestSelectedMapIcon.SetPingPongEffect(true);
			}
			
		}
		else if (currentSelectedMarker != null)
		{
			GUIUtil.SetText(textMarkerTitle, string.Empty);

			if (effectMarkerTitleOut != null)
			{
				effectMarkerTitleOut.Play(true);
			}

			if (latestSelectedMapIcon != null)
			{
				latestSelectedMapIcon.SetPingPongEffect(false);
				latestSelectedMapIcon = null;
			}

			if (mapFieldStatsViewController.isActive)
			{
				mapFieldStatsViewController.HideStats();
			}
			currentSelectedMarker = null;
		}

		return true;
	}

	/// <summary>
	/// Returns vSize/2 minus the content's localPosition; the viewport size cancels out. With
	/// 2000x2000 content at localPosition (-200, 50), the result is (1200, 950), and at (0, 0) it
	/// is the map center (1000, 1000).
	/// </summary>
	private Vector2 GetCurrentCursorPositionOnMap()
	{
		Vector2 vSize = scrollRect.content.sizeDelta;
		Vector2 vViewportSize = viewport.rect.size;

		Vector2 origin = vViewportSize * 0.5f; //This is because the origin is at the center.
		Vector2 paddingSize = vSize - vViewportSize;

		Vector2 localPos = scrollRect.content.localPosition; 
		localPos *= -1f; //Content moving to the top left will be negative.
		localPos += paddingSize * 0.5f;

		Vector2 position = localPos + origin;

		return position;    
	}

	/// <summary>
	/// Adds half the content size, so (-100, 40) on 2000x1000 content becomes (900, 540).
	/// </summary>
	public Vector2 CanvasPositionToMapPosition(Vector2 canvasPosition)
	{
		Vector2 vSize = scrollRect.content.sizeDelta;

		float x = canvasPosition.x + vSize.x * 0.5f;
		float y = canvasPosition.y + vSize.y * 0.5f;
	   
		return new Vector2(x, y);
	}

	public override void ViewWillDisappear(bool animated)
	{
		base.ViewWillDisappear(animated);

		if (MapManager != null && MapManager.menuMapCamera != null)
		{
			// ViewWillAppear turns the camera back on the next time the map is shown.
			MapManager.menuMapCamera.gameObject.SetActive(false);
		}
	}

	public override void OnViewEnabled()
	{
		base.OnViewEnabled();
		isInputEnabled = true;

		// Re-places the icons each time the view is enabled, because markers such as the player
		// may have moved.
		StartCoroutine(UpdateMap());

	}

	public override void OnViewDisabled()
	{
		base.OnViewDisabled();
		isInputEnabled = false;
	}

	/// <summary>
	/// Shows the delete action while the waypoint is inside the cursor box and the set action
	/// otherwise. The isShowingPlaceMarker guard makes the swap happen once per change, not every
	/// frame.
	/// </summary>
	private void UpdateMarkerLocalization()
    {
        if (inRangeMarkers.Contains(wayPoint))
        {
            if (isShowingPlaceMarker)
            { 
                legend.Remove("UISetWaypoint");
                string actionName = "UIDeleteWaypoint";
                legend.Add(actionName,
                    new ButtonLegendSettings(0,
                    RFSInput.ActiontoIconTable[actionName], true, true, true, true),
                     RemoveWayPoint);
                isShowingPlaceMarker = false;

            }
        }
        else
        {
            if (!isShowingPlaceMarker)
            {
                legend.Remove("UIDeleteWaypoint");
                string actionName = "UISetWaypoint";
                legend.Add(actionName,
                    new ButtonLegendSettings(0,
                    RFSInput.ActiontoIconTable[actionName], true, true, true, true),
                     PlaceWayPoint);
                isShowingPlaceMarker = true;
            }
        }
    }


	/// <summary>
	/// Order within a frame: the cursor check and legend swap use the position before this frame's
	/// scroll, so a scroll is picked up on the next frame.
	/// </summary>
	private void Update()
	{
		if (PlayerInput == null)
		{
			return;
		}

		if (!isInputEnabled)
		{
			return;
		}

		Vector2 currentCursorPosition = GetCurrentCursorPositionOnMap();
		if (currentCursorPosition != previousCursorPosition)
		{
			IsPOIInCursor();
		}
        
        UpdateMarkerLocalization();
        previousCursorPosition = currentCursorPosition;

		Vector2 input;
		if (scrollRect.IsDragging)
		{
			// The drag axes are negated and the stick axes are scaled by 8. With a multiplier of
			// 1, a full right stick (1, 0) moves the content 8 units left, which moves the
			// cursor's map position 8 units right.
			input = PlayerInput.GetAxis2D("UIMouseMapAxisX", "UIMouseMapAxisY") * -1f;
		}
		else
		{
			input = PlayerInput.GetAxis2D("UIMapAxisX", "UIMapAxisY") * 8f;
		}

		scrollRect.content.anchoredPosition -= input * speedMultiplier;

		// Setting anchoredPosition directly can move the content past its edges, so under Clamped
		// movement the normalized positions are pulled back into the range 0 to 1.
		if (scrollRect.movementType == ScrollRect.MovementType.Clamped)
		{
			scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(scrollRect.horizontalNormalizedPosition); //min 0 max 1
			scrollRect.verticalNormalizedPosition = Mathf.Clamp01(scrollRect.verticalNormalizedPosition);
		}
    
	}

	/// <summary>
	/// Returns null rather than reading Instance while no MapManager exists; the callers in this
	/// file check for that.
	/// </summary>
	private MapManager MapManager
	{
		get
		{
			if (!SingleSceneSingleton<MapManager>.Exists)
				return null;

			return SingleSceneSingleton<MapManager>.Instance;
		}
	}

	private MapCamera MenuMapCamera
	{
		get
		{
			if (MapManager == null)
				return null;

			return MapManager.menuMapCamera;
		}
	}

	private Rewired.Player PlayerInput
	{
		get
		{
			return SingleSceneSingleton<TSInput.TSInputManager>.Instance.GetPrimaryPlayer();
		}
	}

	private PlayerGroup PlayerGroup
	{
		get
		{
			return PlayerGroupManager.PlayerGroup;
		}
	}

	/// <summary>
	/// Waits for the MapManager, registers this view with it, then places the icons and re-runs the
	/// cursor check in that order, so the check sees the updated positions.
	/// </summary>
	private IEnumerator UpdateMap()
	{
		while (MapManager == null)
		{
			yield return null;
		}

		MapManager.SetMenuMapViewReference(this);
		UpdateMarkers();
		IsPOIInCursor();

	}

	private void UpdateMarkers()
	{
		// Without a player group and movement, no icon is moved.
		if (PlayerGroup == null || PlayerGroup.playerMovement == null)
		{
			return;
		}



		for (int a = 0; a < MapManager.mapMarkers.Count; ++a)
		{
			var markerIcon = MapManager.mapMarkers[a].menuMapIcon;
			markerIcon.RectTransform.anchoredPosition = WorldToCanvasPosition(MapManager.mapMarkers[a].owner.transform.position);

			if (MapManager.mapMarkers[a].owner.MarkerType == "map_player" && PlayerGroup.IsPlayerInVehicle)
			{
				// The negated Y yaw turns the icon on the map's Z axis. The player marker ends up
				// with the player-movement heading, which is applied after the vehicle heading.
				markerIcon.RectTransform.localRotation = Quaternion.Euler(0, 0, -PlayerGroup.vehicle.vehicleRB.transform.eulerAngles.y);
			}

			if (MapManager.mapMarkers[a].owner.MarkerType == "map_player")
			{
				markerIcon.RectTransform.localRotation = Quaternion.Euler(0, 0, -PlayerGroup.playerMovement.transform.eulerAngles.y);
			}
		}
	}

	/// <summary>
	/// The scale and offset cancel, so the result equals the world (x, z) pair: x 300 on 2000-wide
	/// content gives fPosX 0.65 and posX 300. One world unit is one canvas unit.
	/// </summary>
	private Vector2 WorldToCanvasPosition(Vector3 position)
	{
		float xSize = scrollRect.content.rect.width;
		float ySize = scrollRect.content.rect.height;
		float fPosX = (position.x + xSize / 2) / xSize;
		float fPosY = (position.z + ySize / 2) / ySize;
		float posX = (xSize * fPosX) - (xSize / 2);
		float posY = (ySize * fPosY) - (ySize / 2);

		var pos = new Vector2(posX, posY);

		return pos;
	}
}
