/// <summary>
/// Splits equipment into vehicles and attachments, with Vehicle as the default zero.
/// </summary>
public enum EquipmentType
{
	Vehicle,
	Attachment
}
