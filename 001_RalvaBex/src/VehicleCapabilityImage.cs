/*
 * Shows or hides this Image's GameObject according to whether its serialized storage type appears
 * in a given list of allowed types.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class VehicleCapabilityImage : MonoBehaviour
{
    [SerializeField]
    private FarmStorageType storageType;

    public void SetVisibility(List<FarmStorageType> allowedStorageTypes)
    {
        // An empty list hides the object.
        gameObject.SetActive(allowedStorageTypes.Contains(storageType));
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
