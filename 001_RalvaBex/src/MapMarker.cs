using System.Collections;
using UnityEngine;

/// <summary>
/// A point shown on the map with the icon of its marker type. It is on the map while enabled:
/// enabling registers it with the MapManager, disabling or destroying takes it off.
/// </summary>
public class MapMarker : MonoBehaviour
{
    [SerializeField] private string markerType;
    [Tooltip("Localisation key of the name shown for this marker; the marker type is shown when empty.")]
    public string dynamicName;

    public string MarkerType { get { return markerType; } }

    public void SetMarkerType(string type)
    {
        markerType = type;
        if (SingleSceneSingleton<MapManager>.Exists)
        {
            SingleSceneSingleton<MapManager>.Instance.RefreshMarker(this);
        }
    }

    private void OnEnable()
    {
        if (SingleSceneSingleton<MapManager>.Exists)
        {
            SingleSceneSingleton<MapManager>.Instance.AddMarker(this);
        }
        else
        {
            StartCoroutine(RegisterWhenLoaded());
        }
    }

    /// <summary>
    /// Markers of the level may wake before the manager.
    /// </summary>
    private IEnumerator RegisterWhenLoaded()
    {
        yield return SingleSceneSingleton<MapManager>.WaitForLoaded();
        if (enabled)
        {
            SingleSceneSingleton<MapManager>.Instance.AddMarker(this);
        }
    }

    private void OnDisable()
    {
        if (SingleSceneSingleton<MapManager>.Exists)
        {
            SingleSceneSingleton<MapManager>.Instance.ForgetMarker(this);
        }
    }
}
