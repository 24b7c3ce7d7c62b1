/// <summary>
/// Where a purchase receipt for a registration comes from.
/// </summary>
public enum RegisterMethod
{
    None,
    GooglePlay,
    AppStore,
    Steam
}
