/// <summary>
/// Side of the vehicle a wheel mesh sits on; right-side meshes are turned to face outward.
/// </summary>
public enum WheelSide
{
    Left,
    Right
}
