using UnityEngine;

/// <summary>
/// Marker placed on a field, shown only while a worker is busy there.
/// </summary>
public class FarmWorkerFieldPOI : MonoBehaviour
{
    // field where this poi is
    public string fieldIdentifier = string.Empty;
}
