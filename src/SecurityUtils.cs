/// <summary>
/// Protects values kept on the device or synced through the server (campaign progress, secure
/// prefs). Decrypt throws on text it did not make.
/// </summary>
public class SecurityUtils
{
    private static QualeniaEncrypter mEncrypter = new QualeniaAesEncrypter(new byte[16], "SECURITY_UTILS", 1000);

    public static string Encrypt(string text)
    {
        return mEncrypter.Encrypt(text);
    }

    public static string Decrypt(string text)
    {
        return mEncrypter.Decrypt(text);
    }
}
