/// <summary>
/// The save files of the games that can be resumed.
/// </summary>
public static class SaveGameManager
{
    public static SaveGameManagerFile Campaign = new SaveGameManagerFile("campaign.sav");
    public static SaveGameManagerFile VsAi = new SaveGameManagerFile("vsai.sav");
    public static SaveGameManagerFile PassPlay = new SaveGameManagerFile("passplay.sav");
}
