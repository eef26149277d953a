/// <summary>
/// Power take-off helpers, imported by VehicleAttachment with using static.
/// </summary>
public static class GenericPTO
{
}
