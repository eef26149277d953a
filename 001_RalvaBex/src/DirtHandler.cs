/*
 * Tracks how dirty a vehicle or attachment is and shows that on its renderers. Initialize finds
 * which component sits on this object, reads the hours-to-full setting, gives the body and wheel
 * renderers their own dirt material, and subscribes to the game-minute event. Each game minute
 * while the equipment is inside a farm field, the stored dirtiness grows. Each frame, Update
 * refreshes the current field and pushes the clamped value into the materials only when it
 * changed. The dirt value itself lives in the vehicle or attachment data, not in this component.
 */
using UnityEngine;

public class DirtHandler : MonoBehaviour {

    private enum EquipmentType {
        None = -1,
        Vehicle,
        Attachment,
    }

    [SerializeField]
    private EquipmentType equipmentType;
    /// <summary>
    /// Clamps to 0..1 on both read and write, so a stored 1.02 reads as 1. Any type other than
    /// Vehicle, including None, goes to the attachment data.
    /// </summary>
    private float dirtPercentage {
        get {
            if (equipmentType == EquipmentType.Vehicle) {
                return Mathf.Clamp01(vehicle.PlayerVehicleData.dirtinessPercentage);
            } else {
                return Mathf.Clamp01(attachment.playerAttachmentData.dirtinessPercentage);
            }
        }
        set {
            if (equipmentType == EquipmentType.Vehicle) {
                vehicle.PlayerVehicleData.dirtinessPercentage = Mathf.Clamp01(value);
            } else {
                attachment.playerAttachmentData.dirtinessPercentage = Mathf.Clamp01(value);
            }
        }
    }
    [SerializeField]
    private Renderer[] geometryDirtRenderers;
    [SerializeField]
    private Renderer[] wheelDirtRenderers;
    /// <summary>
    /// Starts at -1, which a clamped percentage can never equal, so the first Update always pushes
    /// a value to the materials.
    /// </summary>
    float previousPercentage = -1;
    float dirtinessSpeedInHours = 2;
    /// <summary>
    /// Holds the increase per game minute: 2 hours gives 120 minutes, then 1/120, about 0.0083.
    /// </summary>
    float dirtinessSpeedInMinutes;
    Material wheelDirtMaterialInstance;
    Material geometryDirtMaterialInstance;
    bool isInitialized;
    private PlayerVehicle vehicle = null;
    private VehicleAttachment attachment = null;

    private FarmField farmField;

    private TimeManager TimeManager {
        get { return SingleSceneSingleton<TimeManager>.Instance; }
    }

    private FarmlandManager FarmlandManager {
        get { return SingleSceneSingleton<FarmlandManager>.Instance; }
    }

    /// <summary>
    /// Does nothing until Initialize has run and the player group manager exists.
    /// </summary>
    void Update() {
        if (!SingleSceneSingleton<PlayerGroupManager>.Exists || !isInitialized) {
            return;
        }

        // && binds tighter than ||, so this returns when the component matching the current type
        // is missing.
        if (equipmentType == EquipmentType.Vehicle && vehicle == null
         || equipmentType == EquipmentType.Attachment && attachment == null
        ) {
            return;
        }

        // keep track of which farm field we are in
        if (SingleSceneSingleton<FarmlandManager>.Exists) {
            if (equipmentType == EquipmentType.Vehicle){
                farmField = FarmlandManager.GetFieldByPosition(vehicle.vehicleRB.position);
            } else if (equipmentType == EquipmentType.Attachment){
                // Without vehicleRB the attachment's own position picks the field; otherwise the
                // position of vehicleRB's transform does.
                if (attachment.vehicleRB == null) {
                    farmField = FarmlandManager.GetFieldByPosition(attachment.transform.position);
                } else {
                    farmField = FarmlandManager.GetFieldByPosition(attachment.vehicleRB.transform.position);
                }
            } 
        }

        UpdateDirtinessMaterials(dirtPercentage);
    }

    /// <summary>
    /// Unsubscribes so the time manager stops calling into a destroyed component.
    /// </summary>
    void OnDestroy() {
        if (SingleSceneSingleton<TimeManager>.Exists) {
            TimeManager.OnGameMinuteEvent -= UpdateDirtiness;
        }
    }

    /// <summary>
    /// Runs only once; later calls are ignored even with a different start value.
    /// </summary>
    public void Initialize(float startPercentage=0f) {
        if (isInitialized) {
            return;
        }

        vehicle = GetComponent<PlayerVehicle>();
        attachment = GetComponent<VehicleAttachment>();

        // If neither component is found, equipmentType keeps its serialized value.
        if (vehicle != null) {
            equipmentType = EquipmentType.Vehicle;
        } else if (attachment != null) {
            equipmentType = EquipmentType.Attachment;
        }

        dirtinessSpeedInHours = DataSheet.SettingsModel.GetById("equipment_zero_to_full_dirtiness_hours").GetFloatValue();
        dirtinessSpeedInMinutes = dirtinessSpeedInHours * 60;
        dirtinessSpeedInMinutes = 1/dirtinessSpeedInMinutes;

        if (geometryDirtRenderers.Length > 0) {
            // One copy of the first renderer's material is made and then shared by every renderer
            // in the list, so a single SetFloat updates all of them.
            geometryDirtMaterialInstance = GameObject.Instantiate(geometryDirtRenderers[0].material);
            SetGeometryMaterial(geometryDirtMaterialInstance);
        }

        if (wheelDirtRenderers.Length > 0) {
            wheelDirtMaterialInstance = GameObject.Instantiate(wheelDirtRenderers[0].material);
            SetWheelMaterial(wheelDirtMaterialInstance);
        }

        dirtPercentage = startPercentage;

        if (SingleSceneSingleton<TimeManager>.Exists) {
            TimeManager.OnGameMinuteEvent += UpdateDirtiness;
        }
        isInitialized = true;
    }

    void UpdateDirtiness(int minutesPast) { // dirtiness is only updated if the vehicle or attachment is in a farm field
        if (farmField != null) {
            // The limit is checked before adding, so the stored value can pass 1, for example
            // 0.995 + 1/120 gives about 1.003; reads clamp it back to 1.
            if (equipmentType == EquipmentType.Vehicle && vehicle.PlayerVehicleData.dirtinessPercentage < 1f) {
                vehicle.PlayerVehicleData.dirtinessPercentage += dirtinessSpeedInMinutes * minutesPast;
            }
            if (equipmentType == EquipmentType.Attachment && attachment.playerAttachmentData.dirtinessPercentage < 1){
                attachment.playerAttachmentData.dirtinessPercentage += dirtinessSpeedInMinutes * minutesPast;
            }
        }
    }

    void UpdateDirtinessMaterials(float percentage) {
        // Skips the material calls when the value has not changed since the last push.
        if (percentage != previousPercentage) {
            previousPercentage = percentage;
            UpdateMaterials(percentage);
        }
    }

    void UpdateMaterials(float percentage) {
        if (wheelDirtMaterialInstance != null) {
            // Wheels get 1.5 times the dirt: at 0.5, wheels receive 0.75 while the body receives
            // 0.5.
            wheelDirtMaterialInstance.SetFloat("_Dirt", percentage * 1.5f);
        }

        if (geometryDirtMaterialInstance != null) {
            geometryDirtMaterialInstance.SetFloat("_Dirt", percentage);
        }
    }

    void SetGeometryMaterial(Material newMaterial) {
        // The slot count comes from the first renderer only, and every renderer in the list is
        // given that many slots, all holding the same material.
        Material[] geomMaterials = new Material[geometryDirtRenderers[0].sharedMaterials.Length];
        for (int i = 0; i < geomMaterials.Length; i++) {
            geomMaterials[i] = newMaterial;
        }

        for (int i = 0; i < geometryDirtRenderers.Length; i++) {
            geometryDirtRenderers[i].sharedMaterials = geomMaterials;
        }

        // Puts the material into its body variant through both the _DirtMode float and the
        // keywords; SetWheelMaterial sets the opposite pair.
        newMaterial.SetFloat("_DirtMode", 0);
        newMaterial.EnableKeyword("_DIRTMODE_BODY");
        newMaterial.DisableKeyword("_DIRTMODE_WHEEL");
    }

    void SetWheelMaterial(Material newMaterial) {
        Material[] wheelMaterials = new Material[wheelDirtRenderers[0].sharedMaterials.Length];
        for (int i = 0; i < wheelMaterials.Length; i++) {
            wheelMaterials[i] = newMaterial;
        }

        for (int i = 0; i < wheelDirtRenderers.Length; i++) {
            wheelDirtRenderers[i].sharedMaterials = wheelMaterials;
        }

        newMaterial.SetFloat("_DirtMode", 1);
        newMaterial.EnableKeyword("_DIRTMODE_WHEEL");
        newMaterial.DisableKeyword("_DIRTMODE_BODY");
    }

    /// <summary>
    /// Linear search over both renderer lists; returns false when both are empty.
    /// </summary>
    public bool ContainsRenderer(Renderer renderer) {
        for (int i = 0; i < geometryDirtRenderers.Length; i++) {
            if (geometryDirtRenderers[i] == renderer) {
                return true;
            }
        }
        for (int i = 0; i < wheelDirtRenderers.Length; i++) {
            if (wheelDirtRenderers[i] == renderer) {
                return true;
            }
        }
        return false;
    }
}
