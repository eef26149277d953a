/// <summary>
/// Power take-off helpers; VehicleAttachment imports it with using static and uses none of it.
/// </summary>
public static class GenericPTO
{
}
