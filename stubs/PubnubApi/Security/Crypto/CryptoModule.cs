// Stand-in for the PubNub SDK (PubnubApi): plain local code, written from the callers in
// ObleMexCore; it holds the cryptors and encrypts nothing, as no message reaches it.
using System.Collections.Generic;
using PubnubApi.Security.Crypto.Cryptors;

namespace PubnubApi.Security.Crypto
{
    /// <summary>
    /// One cryptor for new messages and the fallbacks for messages encrypted another way.
    /// </summary>
    public class CryptoModule
    {
        public ICryptor DefaultCryptor { get; }
        public List<ICryptor> Cryptors { get; }

        public CryptoModule(ICryptor defaultCryptor, List<ICryptor> cryptors)
        {
            DefaultCryptor = defaultCryptor;
            Cryptors = cryptors ?? new List<ICryptor>();
        }

        public static ICryptor CreateLegacyCryptor(string cipherKey, bool useRandomIV) => new LegacyCryptor(cipherKey, useRandomIV);
    }
}
