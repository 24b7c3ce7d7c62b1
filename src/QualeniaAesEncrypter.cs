using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES with a key and IV derived from a passphrase and salt (PBKDF2); the result is Base64, so it
/// stays on one line.
/// </summary>
public class QualeniaAesEncrypter : QualeniaEncrypter
{
    private byte[] mKey;
    private byte[] mIv;

    public QualeniaAesEncrypter(byte[] salt, string passphrase, int iterations)
    {
        using (var derive = new Rfc2898DeriveBytes(passphrase, salt, iterations, HashAlgorithmName.SHA1))
        {
            mKey = derive.GetBytes(32);
            mIv = derive.GetBytes(16);
        }
    }

    public override string Encrypt(string text)
    {
        using (var aes = Aes.Create())
        {
            aes.Key = mKey;
            byte[] plain = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(aes.EncryptCbc(plain, mIv));
        }
    }

    public override string Decrypt(string text)
    {
        using (var aes = Aes.Create())
        {
            aes.Key = mKey;
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), mIv));
        }
    }
}
