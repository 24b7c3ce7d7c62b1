/// <summary>
/// Stores the text as it is (dev builds keep readable saves).
/// </summary>
public class QualeniaNullEncrypter : QualeniaEncrypter
{
    public override string Encrypt(string text)
    {
        return text;
    }

    public override string Decrypt(string text)
    {
        return text;
    }
}
