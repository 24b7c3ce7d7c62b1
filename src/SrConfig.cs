/// <summary>
/// Settings shared with the server: the key of each game's payload and the version of the
/// rules core (sent as the "coreversion" header).
/// </summary>
public static class SrConfig
{
    public static com.belvaro.rtnetwork.NetworkKey networkKey = new com.belvaro.rtnetwork.NetworkKey("SR_NETWORK_GAME", 1000);

    public static int coreVersion = 1;
}
