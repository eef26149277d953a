/// <summary>
/// Pairs an option number and its label text with a price.
/// </summary>
public struct PriceOption
{
	public string text;
	public int option;
	public int price;
}
