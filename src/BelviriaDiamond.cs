/// <summary>
/// Item type with no members of its own; its behavior comes entirely from BelviriaItem.
/// </summary>
public class BelviriaDiamond : BelviriaItem
{

}
