/*
 * Settings for a PubNub channel: the channel name plus cipher and subscribe keys.
 */
namespace ObleMex.Core.Domain.Model
{
    public class Pubnub
    {
        public string Channel { get; set; }

        public string CipherKey { get; set; }

        public string SubscribeKey { get; set; }
    }
}
