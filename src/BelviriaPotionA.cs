/// <summary>
/// Item type with no members of its own, relying entirely on BelviriaItem.
/// </summary>
public class BelviriaPotionA : BelviriaItem
{

}
