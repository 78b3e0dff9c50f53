// Stand-in for the PubNub SDK (PubnubApi): plain local code, written from the callers in
// ObleMexCore; the cryptors are only built: nothing is encrypted or decrypted, as no message
// reaches them.
namespace PubnubApi.Security.Crypto.Cryptors
{
    public interface ICryptor
    {
    }

    public class AesCbcCryptor : ICryptor
    {
        public AesCbcCryptor(string cipherKey)
        {
        }
    }

    public class LegacyCryptor : ICryptor
    {
        public LegacyCryptor(string cipherKey, bool useRandomIV)
        {
        }
    }
}
