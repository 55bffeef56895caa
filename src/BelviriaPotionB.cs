/// <summary>
/// Empty item class whose behavior is inherited unchanged from BelviriaItem.
/// </summary>
public class BelviriaPotionB : BelviriaItem
{

}
