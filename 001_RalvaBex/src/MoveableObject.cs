/*
 * Links a scene object to its data-sheet entry and to the MoveableObjectManager. Each frame it
 * copies the object's position and rotation into MoveableObjectData, once one is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveableObject : MonoBehaviour
{
    public DataMoveableObject sheetData { get; private set; }
    public string typeIdentifier;

    public MoveableObjectData MoveableObjectData;

    private void Awake()
    {
        // typeIdentifier must already be set when Awake runs, since the sheet lookup happens only
        // here.
        sheetData = DataSheet.MoveableObjectModel.GetById(typeIdentifier);
    }

    // Use this for initialization
    private IEnumerator Start()
    {
        yield return SingleSceneSingleton<MoveableObjectManager>.WaitForLoaded();
        MoveableObjectManager.Subscribe(this);
    }

    private void OnDestroy()
    {
        // Unsubscribing happens only while the manager still exists.
        if (SingleSceneSingleton<MoveableObjectManager>.Exists)
        {
            MoveableObjectManager.UnSubscribe(this);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (MoveableObjectData == null) return;

        MoveableObjectData.SetLastLocation(transform.position);
        MoveableObjectData.SetLastRotation(transform.rotation);
    }

    private MoveableObjectManager MoveableObjectManager
    {
        get { return SingleSceneSingleton<MoveableObjectManager>.Instance; }
    }
}
