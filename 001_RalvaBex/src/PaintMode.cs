/// <summary>
/// Three painting modes: paint, spray and diffuse. Paint is the default.
/// </summary>
public enum PaintMode
{
	Paint,
	Spray,
	Diffuse
}
