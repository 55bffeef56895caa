/// <summary>
/// Holds message name constants, here the one that advances to the next map.
/// </summary>
public class BelviriaMessage {

    #region Message names.

    public const string NEXT_MAP="nextMap";

    #endregion
}
