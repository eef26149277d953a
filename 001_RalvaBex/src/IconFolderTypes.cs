/// <summary>
/// Nine icon folder categories, from Owners to Brands. WeatherIconView defaults to Icons.
/// </summary>
public enum IconFolderTypes
{
	Owners,
	Vehicles,
	Attachments,
	ShopCategories,
	Help,
	Icons,
	Fields,
	Livestock,
	Brands
}
