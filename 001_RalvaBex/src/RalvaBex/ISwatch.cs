namespace RalvaBex
{
	/// <summary>
	/// What a farmland brush paints into a pixel: a 5-bit value, a detail texture or a field index.
	/// </summary>
	public interface ISwatch
	{
		int Sample { get; }
	}
}
