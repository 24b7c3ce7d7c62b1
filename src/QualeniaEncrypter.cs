/// <summary>
/// Turns one line of text into one line of stored text and back (save files, synced data).
/// </summary>
public abstract class QualeniaEncrypter
{
    public abstract string Encrypt(string text);

    public abstract string Decrypt(string text);
}
