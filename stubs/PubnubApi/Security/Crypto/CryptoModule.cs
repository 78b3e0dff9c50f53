// Stand-in for the PubNub SDK (PubnubApi): plain local code, written from the callers in
// ObleMexCore; it is only built: nothing is encrypted or decrypted, as no message reaches it.
using System.Collections.Generic;
using PubnubApi.Security.Crypto.Cryptors;

namespace PubnubApi.Security.Crypto
{
    /// <summary>
    /// Built from one cryptor for new messages and the fallbacks for messages encrypted another
    /// way; it keeps none of them, as no message reaches it.
    /// </summary>
    public class CryptoModule
    {
        public CryptoModule(ICryptor defaultCryptor, List<ICryptor> cryptors)
        {
        }

        public static ICryptor CreateLegacyCryptor(string cipherKey, bool useRandomIV) => new LegacyCryptor(cipherKey, useRandomIV);
    }
}
