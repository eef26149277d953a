/// <summary>
/// Names four animal kinds: chicken, cow, pig and sheep.
/// </summary>
public enum AnimalType
{
	Chicken,
	Cow,
	Pig,
	Sheep
}
