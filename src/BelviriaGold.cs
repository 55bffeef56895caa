/// <summary>
/// Item type that adds nothing and inherits all its behavior from BelviriaItem.
/// </summary>
public class BelviriaGold : BelviriaItem
{

}
