using UnityEngine;

/// <summary>
/// Toggles the field markers under this object to match which fields have a working farm worker.
/// </summary>
public class FarmWorkerFieldsHandler : MonoBehaviour
{
    #region Fields
    private FarmWorkerFieldPOI[] fieldPois;

    private bool workerOnField;
    #endregion

    #region Initializers
    private void Start()
    {
        // Markers are collected once; ones added later are not tracked.
        fieldPois = GetComponentsInChildren<FarmWorkerFieldPOI>();
    }
    #endregion

    #region Methods
    private void Update()
    {
        // check pois state and if there isnt any to be deactivated on field where farm worker is processsing
        if(fieldPois == null)
        {
            return;
        }

        // get client
        if (!SingleSceneSingleton<FarmWorkersManager>.Exists)
        {
            return;
        }
    
        foreach (FarmWorkerFieldPOI poi in fieldPois)
        {
            // check if should be activated
            workerOnField = FarmWorkers.IsFarmWorkerOnField(poi.fieldIdentifier);

            // check if new state is diferend
            if (workerOnField != poi.gameObject.activeSelf)
            {
                // update state
                poi.gameObject.SetActive(workerOnField);
            }
        }
    }

    #region Properties/Accessors
    private FarmWorkersManager FarmWorkers
    {
        get
        {
            return SingleSceneSingleton<FarmWorkersManager>.Instance;
        }
    }
    #endregion
    #endregion
}
