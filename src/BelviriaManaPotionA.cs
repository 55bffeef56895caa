/// <summary>
/// Item type that declares nothing itself and uses BelviriaItem's behavior as is.
/// </summary>
public class BelviriaManaPotionA : BelviriaItem
{

}
