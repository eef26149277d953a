using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The level content that the engine's game scene holds and the start leaves out, built into the
/// start's GameScene as it loads (again on each load): Farm_1 (a 40 m square around the origin with
/// its marker, spawn rows, cow pen and job board), a terrain tile of 4x4 crop chunks with a 20 m square field
/// at 70,70 painted into it, the bed at 10,0,10 and the shop yard's spot at 50,0,50; and equipment
/// prefabs made from the game's components.
/// </summary>
public static class Level
{
    /// <summary>
    /// Boots the game scene with the level (content adds to it as it is built, given Farm_1) and runs
    /// frames until it has started.
    /// </summary>
    public static void Game(Action<FarmGroup> content = null, string field = "Field_3", bool cycle = false)
    {
        Boot.Reset();
        Register(content, field, cycle);
        SceneManager.LoadScene("GameScene");
        Assert.True(Boot.Until(Started));
    }

    public static bool Started()
    {
        return SceneGroupLoader.ActiveLoader == null && SceneInitializer.AllCompleted && InGameGUIManager.Exists && InGameGUIManager.Instance.IsInitialized
            && PlayerGroupManager.PlayerGroup != null && PlayerGroupManager.PlayerGroup.PlayerData != null && !InGameGUIManager.Instance.HasBlockingUI();
    }

    /// <summary>
    /// From now on, the game scene loads with the level.
    /// </summary>
    public static void Register(Action<FarmGroup> content = null, string field = "Field_3", bool cycle = false)
    {
        SceneBuilders.Register(() =>
        {
            Field(field, cycle);
            FarmGroup group = SceneBuilders.Add<FarmGroup>("Farm_1");
            BoxCollider area = SceneBuilders.Child<BoxCollider>(group, "Area");
            area.size = new Vector3(40f, 10f, 40f);
            group.farmColliderArea = area;
            group.farmMarker = SceneBuilders.Child<MapMarker>(group, "Farm marker");
            group.vehicleSpawnPointsHolder = Spot(SceneBuilders.Child<EquipmentSpawnPointHolder>(group, "Vehicle row"));
            group.attachmentsSpawnPointsHolder = Spot(SceneBuilders.Child<EquipmentSpawnPointHolder>(group, "Attachment row"));
            PenObject pen = SceneBuilders.Set(SceneBuilders.Child<PenObject>(group, "Pen_Cows"), "penIdentifier", "Pen_Cows");
            SceneBuilders.Set(pen, "mapMarker", pen.gameObject.AddComponent<MapMarker>());
            JobBoardHandler board = SceneBuilders.Child<JobBoardHandler>(group, "Job board");
            SceneBuilders.Set(board, "jobCollection", Scene<JobsManager>().jobDesignCollection);
            SceneBuilders.Set(board, "farmGroup", group);
            SceneBuilders.Set(board, "jobBoardInteractableObj", SceneBuilders.Child<InteractableObject>(board, "Interact"));
            SceneBuilders.Set(board, "mapMarker", SceneBuilders.Child<MapMarker>(board, "Marker"));
            content?.Invoke(group);
            Scene<FarmGroupsManager>().farmGroups.Add(group);
            POIStamina bed = SceneBuilders.Add<POIStamina>("Bed");
            bed.transform.position = new Vector3(10f, 0f, 10f);
            bed.interactableObject = SceneBuilders.Child<InteractableObject>(bed, "Interact");
            EquipmentSpawnPointHolder yard = Spot(SceneBuilders.Add<EquipmentSpawnPointHolder>("Shop yard"));
            yard.transform.position = new Vector3(50f, 0f, 50f);
            Scene<EquipmentSpawnPointManager>().shopSpawnPoints = yard;
        });
    }

    /// <summary>
    /// A component of the game scene, found among its roots (also while it is built and asleep).
    /// </summary>
    public static T Scene<T>() where T : Component
    {
        return SceneManager.GetSceneByName("GameScene").GetRootGameObjects().Select(g => g.GetComponent<T>()).First(c => c != null);
    }

    private static EquipmentSpawnPointHolder Spot(EquipmentSpawnPointHolder holder)
    {
        SceneBuilders.Child<EquipmentSpawnPoint>(holder, "Spot").gameObject.AddComponent<BoxCollider>();
        return holder;
    }

    /// <summary>
    /// The terrain tile and the field, which its owner's cycle works when cycle is set. The tile
    /// wakes first and the outline is measured before the field wakes, as in a loaded level, so the
    /// field's index is painted into the tile at once, as the level's terrain data holds it.
    /// </summary>
    private static void Field(string identifier, bool cycle)
    {
        Terrain terrain = new GameObject("Farmland").AddComponent<Terrain>();
        terrain.terrainData = new TerrainData();
        Farmland tile = terrain.gameObject.AddComponent<Farmland>();
        tile.CropChunkRows = new Farmland.CropChunkList[4];
        for (int m = 0; m < 4; m++)
        {
            tile.CropChunkRows[m] = new Farmland.CropChunkList { Chunks = new CropChunk[4] };
            for (int n = 0; n < 4; n++)
            {
                GameObject chunk = SceneBuilders.Child<MeshFilter>(tile, "CropChunk").gameObject;
                chunk.transform.localPosition = new Vector3(n * CropChunk.CHUNK_SIZE, 0f, m * CropChunk.CHUNK_SIZE);
                chunk.AddComponent<MeshRenderer>();
                tile.CropChunkRows[m].Chunks[n] = chunk.AddComponent<CropChunk>();
            }
        }
        GameObject outline = new GameObject("Polygon");
        outline.SetActive(false);
        outline.transform.position = new Vector3(70f, 0f, 70f);
        foreach (Vector3 corner in new[] { Vector3.zero, new Vector3(0f, 0f, 20f), new Vector3(20f, 0f, 20f), new Vector3(20f, 0f, 0f) })
        {
            SceneBuilders.Child<PolygonVertex>(outline.transform, "Vertex").transform.localPosition = corner;
        }
        outline.AddComponent<MeshFilter>();
        Polygon polygon = outline.AddComponent<Polygon>();
        outline.SetActive(true);
        FarmField field = SceneBuilders.Add<FarmField>(identifier);
        field.fieldIdentifier = identifier;
        field.mapMarker = SceneBuilders.Child<MapMarker>(field, "Field marker");
        field.mapMarker.gameObject.AddComponent<MapMarkerFarmFieldReference>().farmField = field;
        if (cycle)
        {
            field.gameObject.AddComponent<FarmFieldCycleStates>();
        }
        outline.transform.SetParent(field.transform);
        FarmlandManager farmland = Scene<FarmlandManager>();
        farmland.FarmlandRows = new[] { new FarmlandRow { Tiles = new[] { tile } } };
        farmland.FarmFields.Add(field);
        farmland.MeshGlobal(polygon.Mesh, polygon.transform.localToWorldMatrix, Matrix4x4.identity, new RalvaBex.Swatch(field.fieldIndex), Farmland.DrawMode.FieldIndex, Farmland.MatrixMode.None);
        SceneBuilders.Set(field, "dataPointCount", farmland.CalulateHowManyTerrainPixelsAreInTheFields());
    }

    /// <summary>
    /// A vehicle's prefab with its body, lights, camera pivot and interactable, given to the
    /// equipment manager.
    /// </summary>
    public static PlayerVehicle Vehicle(string identifier)
    {
        PlayerVehicle vehicle = SceneBuilders.Prefab<PlayerVehicle>(identifier);
        vehicle.typeIdentifier = identifier;
        vehicle.wheels = new WheelController[0];
        VehicleLights lights = vehicle.gameObject.AddComponent<VehicleLights>();
        SceneBuilders.Set(lights, "headLights", new GameObject[0]);
        SceneBuilders.Set(lights, "backLights", new GameObject[0]);
        vehicle.vehicleRB = SceneBuilders.Child<Rigidbody>(vehicle, "Vehicle RB");
        SceneBuilders.Set(vehicle, "centerOfMass", vehicle.vehicleRB.transform);
        vehicle.cameraPivot = vehicle.vehicleRB.transform;
        SceneBuilders.Set(vehicle, "IgnoreSleep", new System.Collections.Generic.List<Rigidbody>());
        SceneBuilders.Set(vehicle, "interactableObject", SceneBuilders.Child<InteractableObject>(vehicle, "Interact"));
        Scene<EquipmentManager>().loadedVehiclePrefabs.Add(vehicle);
        return vehicle;
    }

    /// <summary>
    /// An attachment's prefab with its body and a connector that fits the tractor's back hitch,
    /// given to the equipment manager.
    /// </summary>
    public static VehicleAttachment Attachment(string identifier, HitchType hitchType = HitchType.ThreePointHitchCategory1)
    {
        VehicleAttachment attachment = SceneBuilders.Prefab<VehicleAttachment>(identifier);
        attachment.AttachmentIdentifier = identifier;
        attachment.Container = SceneBuilders.Child<Rigidbody>(attachment, "Container").transform;
        AttachmentConnector connector = SceneBuilders.Child<BoxCollider>(attachment.Container, "Connector").gameObject.AddComponent<AttachmentConnector>();
        SceneBuilders.Set(connector, "hitchType", hitchType);
        connector.owner = attachment;
        connector.gameObject.tag = "Physical Attachment";
        Scene<EquipmentManager>().loadedAttachmentPrefabs.Add(attachment);
        return attachment;
    }

    /// <summary>
    /// The small tractor's prefab: a driven wheel, a back hitch, an interactor for points of
    /// interest, a dirt handler and a front loader.
    /// </summary>
    public static PlayerVehicle Tractor()
    {
        PlayerVehicle prefab = Vehicle("VEH_Tractor_S");
        SceneBuilders.Child<WheelCollider>(prefab, "Wheel").gameObject.AddComponent<WheelController>();
        prefab.wheels = prefab.GetComponentsInChildren<WheelController>(true);
        SceneBuilders.Set(prefab, "playerVehicleInteractor", SceneBuilders.Child<PlayerVehicleInteractor>(prefab, "Interactor"));
        prefab.dirtHandler = SceneBuilders.Set(SceneBuilders.Set(prefab.gameObject.AddComponent<DirtHandler>(), "geometryDirtRenderers", new Renderer[0]), "wheelDirtRenderers", new Renderer[0]);
        // The engine gives a prefab's serialized data object its defaults.
        prefab.PlayerVehicleData = new PlayerVehicleData(string.Empty, "VEH_Tractor_S", false, false, false, null, 0, 0, 0, 0, DateTime.Now, Vector3.zero, Quaternion.identity, new FarmStorage());

        PhysicalHitch hitch = SceneBuilders.Child<BoxCollider>(prefab, "Hitch").gameObject.AddComponent<PhysicalHitch>();
        hitch.transform.localPosition = new Vector3(0f, 0.5f, -3f);
        hitch.hitchType = HitchType.ThreePointHitchCategory1;
        SceneBuilders.Set(hitch, "Rigidbody", prefab.vehicleRB);
        SceneBuilders.Set(hitch, "JointTemplate", SceneBuilders.Child<FixedJoint>(prefab, "Joint template"));
        prefab.backAttachmentController = prefab.gameObject.AddComponent<PlayerVehicleAttachmentController>();
        SceneBuilders.Set(prefab.backAttachmentController, "attachmentDirection", AttachementDirectionType.Back);
        SceneBuilders.Set(prefab.backAttachmentController, "hitches", new System.Collections.Generic.List<PhysicalHitch> { hitch });

        FrontLoaderController loader = SceneBuilders.Prefab<FrontLoaderController>("Front loader");
        loader.BaseRB = loader.gameObject.AddComponent<Rigidbody>();
        loader.ArmRB = SceneBuilders.Child<Rigidbody>(loader, "Arm");
        loader.ToolRB = SceneBuilders.Child<Rigidbody>(loader.ArmRB, "Tool");
        loader.ArmJoint = loader.ArmRB.gameObject.AddComponent<HingeJoint>();
        loader.ToolJoint = loader.ToolRB.gameObject.AddComponent<HingeJoint>();
        loader.Hitch = SceneBuilders.Child<BoxCollider>(loader.ToolRB, "Hitch").gameObject.AddComponent<PhysicalHitch>();
        SceneBuilders.Child<Animator>(loader, "Animator").gameObject.AddComponent<FrontLoaderAnimatorController>();
        prefab.frontLoaderPrefab = loader;
        prefab.frontAttachmentController = prefab.gameObject.AddComponent<PlayerVehicleAttachmentController>();
        SceneBuilders.Set(prefab.frontAttachmentController, "attachmentDirection", AttachementDirectionType.Front);
        return prefab;
    }
}
