/// <summary>
/// Item subclass with an empty body; everything comes from BelviriaItem.
/// </summary>
public class BelviriaManaPotionB : BelviriaItem
{

}
