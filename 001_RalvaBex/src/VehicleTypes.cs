/// <summary>
/// Kind of vehicle; the sheets name it by these names (vehicleTypes column).
/// </summary>
public enum VehicleTypes
{
    Tractor,
    Harvester
}
