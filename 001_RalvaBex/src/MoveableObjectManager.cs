/*
 * Tracks movable objects in the scene, saves them through a JSON save handler and respawns them
 * from saved data. Awake creates the handler and holds the scene initializer open. Start waits for
 * the world, terrain and equipment, then registers the handler, waits for the data and releases
 * the initializer. Loaded data flows through SpawnLoadedMoveableObjects into CreateMoveableObject.
 * Before each save, OnWillSaveData rebuilds the saved list from the tracked instances. Prefabs are
 * resolved from a data-sheet id to a Resources path and cached in loadedPrefabs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;


public class MoveableObjectManager : SingleSceneSingleton<MoveableObjectManager> {
    [SerializeField]
    private SceneInitializer sceneInitializer;
    private JSONSaveGameDataHandler<MoveableObjectManagerData> dataHandler;
    /// <summary>
    /// Cache of prefabs already loaded from Resources. It grows by one entry the first time each id
    /// resolves.
    /// </summary>
    [HideInInspector] public List<MoveableObject> loadedPrefabs = new List<MoveableObject>();
    /// <summary>
    /// Live tracked instances. They are the source of saved data and of GUID lookups, and the
    /// Contains checks keep them free of duplicates.
    /// </summary>
    List<MoveableObject> moveableObjects = new List<MoveableObject>();

    protected override void Awake() {
        base.SetInstance(this);

        if (this.sceneInitializer != null) {
            // Paired with Complete(this.name) at the end of Start, so scene initialisation waits
            // for the saved objects.
            this.sceneInitializer.WaitForCompletion(this.name);
        }

        this.dataHandler = new JSONSaveGameDataHandler<MoveableObjectManagerData>(SaveGameDataTypes.MoveableObjectData, "MoveableObjectData");
        this.dataHandler.OnDefaultDataLoaded += new System.Action(this.OnDefaultDataLoaded);
        this.dataHandler.OnDataLoaded += new System.Action(this.OnDataLoaded);
        this.dataHandler.OnWillSaveData += new System.Action(this.OnWillSaveData);
    }

    private void OnWillSaveData() {
        // The list is replaced on every save, so objects destroyed or unsubscribed since the last
        // save drop out. Each entry is the object's data as it stands at save time.
        this.dataHandler.Data.moveableObjectData = new List<MoveableObjectData>();
        for (int i = 0; i < this.moveableObjects.Count; i++)
        {
            this.dataHandler.Data.moveableObjectData.Add(this.moveableObjects[i].MoveableObjectData);
        }    
    }

    private void OnDataLoaded() {
        this.SpawnLoadedMoveableObjects();
    }

    private void OnDefaultDataLoaded() {

    }

    protected override void OnDestroy() {
        this.dataHandler.RemoveDataHandler();
        base.OnDestroy();
    }

    private IEnumerator Start() {

        yield return SingleSceneSingleton<GameWorldManager>.WaitForLoaded();
        yield return SceneUtil.WaitUntilTerrainSceneIsLoaded();

        yield return SingleSceneSingleton<EquipmentManager>.WaitForLoaded();
        // The handler is registered only after the world, terrain and equipment are ready. Loaded
        // data therefore spawns objects into a prepared scene.
        this.dataHandler.AddDataHandler();

        yield return this.dataHandler.WaitDataIsLoaded();

        if (this.sceneInitializer != null) {
            this.sceneInitializer.Complete(this.name);
        }

    }


//-------------------------------------------------------------------------------------Methods

    public MoveableObject CreateMoveableObject(MoveableObjectData moveableObjectData) {
        // Returns null when the type id has no prefab. Otherwise it places the clone at the saved
        // pose, reuses the same data object (GUID included) and parents the clone under this
        // manager.
        MoveableObject moveableObjectPrefab = this.GetMoveableObjectPrefabById(moveableObjectData.typeIdentifier);
        if(moveableObjectPrefab == null){
            return null;
        }
        MoveableObject moveableObject = GameObject.Instantiate(moveableObjectPrefab) as MoveableObject;
        moveableObject.transform.position = moveableObjectData.GetLastLocation();
        moveableObject.transform.rotation = moveableObjectData.GetLastRotation();
        moveableObject.MoveableObjectData = moveableObjectData;
        moveableObject.transform.SetParent(this.transform);

        if(!moveableObjects.Contains(moveableObject)){
            moveableObjects.Add(moveableObject);
        }
        return moveableObject;
    }

    public MoveableObject CreateMoveableObject(string identifier, Transform spawnLocation) {
        return this.CreateMoveableObject( identifier, spawnLocation.position, spawnLocation.rotation);
    }

    public MoveableObject CreateMoveableObject(string identifier, Vector3 position, Quaternion rotation) {
        MoveableObject moveableObjectPrefab = this.GetMoveableObjectPrefabById(identifier);
        if(moveableObjectPrefab == null){
            return null;
        }
        // Each new object gets its own GUID, so GetMoveableObjectByGuid can tell apart instances
        // of the same type.
        string guid = System.Guid.NewGuid().ToString();
        MoveableObjectData moveableObjectData = new MoveableObjectData(identifier, guid, position, rotation);

        return this.CreateMoveableObject(moveableObjectData);
    }

    public void Subscribe(MoveableObject moveableObject) {
        if (!moveableObjects.Contains (moveableObject)) {
            moveableObjects.Add (moveableObject);
        }
    }

    public void UnSubscribe(MoveableObject moveableObject) {
        if (moveableObjects.Contains (moveableObject)) {
            moveableObjects.Remove (moveableObject);
        }
    }

    /// <summary>
    /// An entry whose prefab cannot be resolved gets null from CreateMoveableObject and spawns
    /// nothing.
    /// </summary>
    public void  SpawnLoadedMoveableObjects() {
        MoveableObjectManagerData moveableObjectManagerData = this.dataHandler.Data;
        for (int i = 0; i < moveableObjectManagerData.moveableObjectData.Count; i++) {
            MoveableObject mob = this.CreateMoveableObject(moveableObjectManagerData.moveableObjectData[i]);
        }
    }

    /// <summary>
    /// Untracked objects are still destroyed; removing tracked ones first keeps them out of the
    /// next save.
    /// </summary>
    public void DestroyMoveableObject(MoveableObject moveableObject) {
        if (moveableObjects.Contains(moveableObject)) {
            moveableObjects.Remove(moveableObject);
        }
        GameObject.Destroy(moveableObject.gameObject);
    }


    //-------------------------Getters
    public MoveableObject GetMoveableObjectByGuid(string guid) {
        // Linear search; returns null when no tracked object has that GUID.
        for (int i = 0; i < this.moveableObjects.Count; i++) {
            if (this.moveableObjects[i].MoveableObjectData.guid == guid) {
                return this.moveableObjects[i];
            }
        }

        return null;
    }

    public MoveableObject GetMoveableObjectPrefabById(string id) {
        

        // The check may load the prefab and add it to the cache. Example: on the first request for
        // an uncached id, TryLoadMoveableObjectPrefab appends it and the loop below finds it.
        if(!this.CheckIfMoveableObjectIdCanBeSpawned(id)){
            return null;
        }


        for(int i = 0; i < this.loadedPrefabs.Count; ++i){
            if(this.loadedPrefabs[i].typeIdentifier == id){
                return this.loadedPrefabs[i];
            }
        }
        return null;
    }

     public bool CheckIfMoveableObjectIdCanBeSpawned(string identifier) {


        for (int i = 0; i < this.loadedPrefabs.Count; ++i) {
            if(this.loadedPrefabs[i] == null){
                continue;
            }
            if (this.loadedPrefabs[i].typeIdentifier == identifier) {
                return true;
            }
        }

        // The id is not cached yet, so this tries to load it now.
        return TryLoadMoveableObjectPrefab(identifier);

    }

    bool TryLoadMoveableObjectPrefab(string identifier) {
        // The data sheet maps the id to a prefab name; a missing or empty name means the id cannot
        // spawn.
        string prefabName = DataSheet.MoveableObjectModel.GetPrefabNameById(identifier);
        if (string.IsNullOrEmpty(prefabName)) {
            return false;
        }

        string resourcesPath = string.Format("{0}/{1}", "MoveableObjectPrefabs", prefabName);
        // Loads from "MoveableObjectPrefabs/<prefabName>"; Resources.Load returns null when
        // nothing matches.
        MoveableObject mo = Resources.Load<MoveableObject>(resourcesPath);
        if (mo == null) {
            return false;
        }

        this.loadedPrefabs.Add(mo);

        return true;
    }

}


/// <summary>
/// The root object the JSON handler saves and loads: the list of all movable object records.
/// </summary>
[Serializable]
public class MoveableObjectManagerData {
    public List<MoveableObjectData> moveableObjectData = new List<MoveableObjectData> ();
}

/// <summary>
/// Serializable record of one object: its type id, its GUID, and its last pose stored component by
/// component.
/// </summary>
[Serializable]
public class MoveableObjectData {
    public string typeIdentifier;
    public string guid;
    public Location lastLocation;
    public Rotation lastRotation;

    /// <summary>
    /// Copies the position and the quaternion x, y, z, w components into the serializable location
    /// and rotation fields.
    /// </summary>
    public MoveableObjectData (string typeIdentifier, string guid, Vector3 position, Quaternion rotation) {
        this.typeIdentifier = typeIdentifier;
        this.guid = guid;

        this.lastLocation.x = position.x;
        this.lastLocation.y = position.y;
        this.lastLocation.z = position.z;

        this.lastRotation.x = rotation.x;
        this.lastRotation.y = rotation.y;
        this.lastRotation.z = rotation.z;
        this.lastRotation.w = rotation.w;
    }

    public Vector3 GetLastLocation() {
        Vector3 lastPos = new Vector3(this.lastLocation.x, this.lastLocation.y, this.lastLocation.z);
        return lastPos;
    }

    public Quaternion GetLastRotation() {
        Quaternion lastRot = new Quaternion(this.lastRotation.x, lastRotation.y, this.lastRotation.z, this.lastRotation.w);
        return lastRot;
    }

    /// <summary>
    /// The setters replace the whole stored location or rotation from the given Unity value.
    /// </summary>
    public void SetLastLocation(Vector3 lastLocation) {
        this.lastLocation = new Location(lastLocation.x, lastLocation.y, lastLocation.z);
    }

    public void SetLastRotation(Quaternion lastRotation) {
        this.lastRotation = new Rotation(lastRotation.x, lastRotation.y, lastRotation.z, lastRotation.w);
    }
}
