using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the markers on the map, each with its icon on the menu map, and the icon definition of
/// each marker type (map_waypoint, map_player, map_farm_field, map_vehicle, ...). Markers
/// register themselves; CreateNewMapMarker makes one for a point (waypoints, job targets).
/// </summary>
public class MapManager : SingleSceneSingleton<MapManager>
{
    [Serializable]
    public class IconDefinition
    {
        public string markerType;
        public Sprite icon;
        public Color color = Color.white;
    }

    public class MapMarkerEntry
    {
        public MapMarker owner;
        public MapIcon menuMapIcon;
    }

    [SerializeField] private List<IconDefinition> iconDefinitions = new List<IconDefinition>();
    [SerializeField] private MapIcon menuMapIconPrefab;
    public MapCamera menuMapCamera;

    [HideInInspector] public List<MapMarkerEntry> mapMarkers = new List<MapMarkerEntry>();

    private MapViewController menuMapView;

    protected override void Awake()
    {
        SetInstance(this);
    }

    /// <summary>
    /// A marker of the given type at the position, under this manager. Hidden markers wait
    /// disabled; highlighted ones pulse on the menu map (job targets).
    /// </summary>
    public MapMarker CreateNewMapMarker(string markerType, Vector3 position, bool visible = true, bool highlighted = false)
    {
        GameObject markerObject = new GameObject("MapMarker " + markerType);
        markerObject.transform.SetParent(transform);
        markerObject.transform.position = position;
        MapMarker marker = markerObject.AddComponent<MapMarker>();
        marker.SetMarkerType(markerType);
        marker.enabled = visible;

        MapMarkerEntry entry = GetEntry(marker);
        if (entry != null && entry.menuMapIcon != null)
        {
            entry.menuMapIcon.SetPingPongEffect(highlighted);
        }
        return marker;
    }

    public void RemoveMarker(MapMarker marker)
    {
        if (marker == null)
        {
            return;
        }
        ForgetMarker(marker);
        Destroy(marker.gameObject);
    }

    public void AddMarker(MapMarker marker)
    {
        if (GetEntry(marker) != null)
        {
            return;
        }

        MapMarkerEntry entry = new MapMarkerEntry { owner = marker };
        if (menuMapIconPrefab != null)
        {
            entry.menuMapIcon = Instantiate(menuMapIconPrefab, menuMapView != null ? menuMapView.markerParent : transform);
        }
        mapMarkers.Add(entry);
        RefreshMarker(marker);
    }

    public void ForgetMarker(MapMarker marker)
    {
        MapMarkerEntry entry = GetEntry(marker);
        if (entry == null)
        {
            return;
        }

        mapMarkers.Remove(entry);
        if (entry.menuMapIcon != null)
        {
            Destroy(entry.menuMapIcon.gameObject);
        }
    }

    /// <summary>
    /// Shows the marker's type icon; a type without a definition shows no icon.
    /// </summary>
    public void RefreshMarker(MapMarker marker)
    {
        MapMarkerEntry entry = GetEntry(marker);
        if (entry == null || entry.menuMapIcon == null)
        {
            return;
        }

        IconDefinition definition = GetIconForMarkerType(marker.MarkerType);
        entry.menuMapIcon.Set(definition.icon, definition.color, null, definition.icon != null);
    }

    /// <summary>
    /// The definition of the type, or an empty white one for an unknown type.
    /// </summary>
    public IconDefinition GetIconForMarkerType(string markerType)
    {
        IconDefinition definition = iconDefinitions.Find(i => i.markerType == markerType);
        return definition ?? new IconDefinition { markerType = markerType };
    }

    /// <summary>
    /// The menu map view holds the icons; they move under its marker container.
    /// </summary>
    public void SetMenuMapViewReference(MapViewController mapView)
    {
        if (menuMapView == mapView)
        {
            return;
        }

        menuMapView = mapView;
        foreach (MapMarkerEntry entry in mapMarkers)
        {
            if (entry.menuMapIcon != null)
            {
                entry.menuMapIcon.transform.SetParent(mapView.markerParent, false);
            }
        }
    }

    private MapMarkerEntry GetEntry(MapMarker marker)
    {
        return mapMarkers.Find(i => i.owner == marker);
    }
}
