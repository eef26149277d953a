/// <summary>
/// Ways to act on a field crop, from Reap to Clear, with None as -1.
/// </summary>
public enum FieldCropInteraction
{
    None = -1,
    Reap,
    Mow,
    Tedder,
    Move,
    Gather,
    Clear
}
