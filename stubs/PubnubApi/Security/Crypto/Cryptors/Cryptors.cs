// Stand-in for the PubNub SDK (PubnubApi): plain local code, written from the callers in
// ObleMexCore; the cryptors hold their keys and encrypt nothing, as no message reaches them.
namespace PubnubApi.Security.Crypto.Cryptors
{
    public interface ICryptor
    {
        string CipherKey { get; }
    }

    public class AesCbcCryptor : ICryptor
    {
        public string CipherKey { get; }

        public AesCbcCryptor(string cipherKey)
        {
            CipherKey = cipherKey;
        }
    }

    public class LegacyCryptor : ICryptor
    {
        public string CipherKey { get; }
        public bool UseRandomIV { get; }

        public LegacyCryptor(string cipherKey, bool useRandomIV)
        {
            CipherKey = cipherKey;
            UseRandomIV = useRandomIV;
        }
    }
}
