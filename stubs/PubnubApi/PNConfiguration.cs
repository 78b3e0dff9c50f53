// Stand-in for the PubNub SDK (PubnubApi): plain local code, written from the callers in
// ObleMexCore; it connects to no server.
using PubnubApi.Security.Crypto;

namespace PubnubApi
{
    public class UserId
    {
        public UserId(string value)
        {
        }
    }

    public enum PNReconnectionPolicy
    {
        LINEAR
    }

    /// <summary>
    /// Settings a Pubnub client is created with.
    /// </summary>
    public class PNConfiguration
    {
        public string SubscribeKey { get; set; }
        public string PublishKey { get; set; }
        public bool Secure { get; set; }
        public CryptoModule CryptoModule { get; set; }
        public PNReconnectionPolicy ReconnectionPolicy { get; set; }

        public PNConfiguration(UserId userId)
        {
        }
    }
}
