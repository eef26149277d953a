using UnityEngine;

/// <summary>
/// The camera that renders the menu map; the map view switches its object on while it shows.
/// </summary>
public class MapCamera : MonoBehaviour
{
}
