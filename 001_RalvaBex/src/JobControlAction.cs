/// <summary>
/// Thirteen job control actions plus None, covering movement, camera, braking, steering and
/// hitching.
/// </summary>
public enum JobControlAction
{
	None,
	ControlWheelAttachments,
	ControlWheelVehicle,
	CharacterMoveX,
	CharacterMoveY,
	VehicleMoveX,
	VehicleMoveY,
	Jump,
	CameraX,
	CameraY,
	Brake,
	Steer,
	HitchFront,
	HitchBack
}
