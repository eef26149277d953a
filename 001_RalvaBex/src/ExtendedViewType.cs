/// <summary>
/// Three view modes. None comes last, so the default value is Direct.
/// </summary>
public enum ExtendedViewType
{
	Direct,
	Dynamic,
	None
}
