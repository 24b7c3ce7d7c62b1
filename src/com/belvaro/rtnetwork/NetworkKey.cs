using System.Text;

namespace com.belvaro.rtnetwork
{
    /// <summary>
    /// The key of the game data sent over the network: the game's own AES encryption
    /// (QualeniaAesEncrypter), its passphrase salted with the game's id, so each game's data
    /// has its own key. The server encrypts a game's payload with the same Salt(gameId).
    /// </summary>
    public class NetworkKey
    {
        public readonly string passphrase;
        public readonly int iterations;

        public NetworkKey(string passphrase, int iterations)
        {
            this.passphrase = passphrase;
            this.iterations = iterations;
        }

        public QualeniaEncrypter Salt(int gameId)
        {
            byte[] salt = Encoding.ASCII.GetBytes("srgame" + gameId.ToString("D10"));
            return new QualeniaAesEncrypter(salt, passphrase, iterations);
        }
    }
}
