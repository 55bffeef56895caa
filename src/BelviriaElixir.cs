/// <summary>
/// Empty item subclass that relies fully on the BelviriaItem base.
/// </summary>
public class BelviriaElixir : BelviriaItem
{

}
