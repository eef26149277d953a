using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Icon key of each Rewired action that the legends and notifications show. An action's icon key
/// is its own name (HUDControlWheelView passes "UIBack" directly).
/// </summary>
public static class RFSInput
{
    public static readonly Dictionary<string, string> ActiontoIconTable = new[]
    {
        "UISubmit", "UISelect", "UIOk", "UIYes", "UINo", "UICancel", "UIBack", "UIApply", "UIDelete",
        "UISetWaypoint", "UIDeleteWaypoint", "UIMenu", "UIOptions", "UINextTab", "UIPreviousTab",
        "UI_X", "UI_Y", "UIHorizontal", "UIVertical",
        "GMInteract", "GMHireWorker", "GMVerticalInOut", "GameFieldInformation",
        "CharacterHorizontal", "CharacterVertical",
        "VehicleGas", "VehicleHorizontal", "VehicleCruiseControl", "VehicleSwitchCam", "VehicleResetCam",
        "VehicleControlWheelVehicles", "VehicleControlWheelAttachments", "VehicleToggleFrontloader",
        "VehicleFrontLoaderX", "VehicleFrontLoaderY", "VehicleHitchBack", "VehicleHitchFront",
    }.ToDictionary(action => action);
}
