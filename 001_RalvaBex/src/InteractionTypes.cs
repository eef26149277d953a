/// <summary>
/// Who may interact: the player, a vehicle, or both.
/// </summary>
public enum InteractionTypes
{
	Player,
	Vehicle,
	PlayerAndVehicle
}
