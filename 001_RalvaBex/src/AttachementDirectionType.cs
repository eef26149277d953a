/// <summary>
/// Marks the side of an attachment: none, front or back.
/// </summary>
public enum AttachementDirectionType
{
	None,
	Front,
	Back
}
