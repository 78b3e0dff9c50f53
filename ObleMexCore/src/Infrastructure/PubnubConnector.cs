/*
 * Wraps a PubNub client that receives messages on a set of channels. Setup builds the
 * configuration, and Subscribe creates a fresh client from it, attaches a listener and subscribes.
 * Incoming messages are deserialized and raised through MessageReceived. Setup must run before
 * Subscribe. IsConnected is driven by status callbacks from the client, so it changes
 * asynchronously after Subscribe returns, and CleanUp resets it.
 */
using System;
using System.Collections.Generic;

using log4net;

using Newtonsoft.Json;

using PubnubApi;
using PubnubApi.Security.Crypto;
using PubnubApi.Security.Crypto.Cryptors;

using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Infrastructure.Model;

namespace ObleMex.Core.Infrastructure
{
    public delegate void PubnubMessageReceivedEventHandler(PubnubMessageResult message);

    public class PubnubConnector
    {
        public event PubnubMessageReceivedEventHandler MessageReceived;

        /// <summary>
        /// Becomes true on a connected or reconnected status and false on a disconnect. Unsubscribe
        /// does nothing while it is false.
        /// </summary>
        public bool IsConnected { get; private set; } = false;

        private Pubnub _pubnub;
        private string[] _channels;
        private SubscribeCallbackExt _subscribeCallback;
        private PNConfiguration _configuration;

        public void Setup(string userId, string subscribeKey, string cipherKey, string publishKey, bool secure)
        {
            // The AES-CBC cryptor on cipherKey is the primary cryptor. A legacy cryptor on the
            // same key is passed in the additional list so that messages in the older format can
            // still be decrypted.
            _configuration = new PNConfiguration(new UserId(userId))
            {
                SubscribeKey = subscribeKey,
                CryptoModule = new CryptoModule(new AesCbcCryptor(cipherKey), new List<ICryptor> { CryptoModule.CreateLegacyCryptor(cipherKey, false) }),
                PublishKey = publishKey,
                Secure = secure,
                ReconnectionPolicy = PNReconnectionPolicy.LINEAR
            };
        }

        public void Subscribe(string[] channels)
        {
            if (_configuration == null)
                throw new NullReferenceException("configuration instance is not created.");

            // Subscribing again replaces the previous client: CleanUp removes the old listener and
            // destroys the old client, so one connector keeps at most one live client and
            // listener.
            CleanUp();

            _pubnub = new Pubnub(_configuration);
            _subscribeCallback = new SubscribeCallbackExt(OnMessageCallback, null, OnStatusCallback);
            _pubnub.AddListener(_subscribeCallback);

            // The channels are kept so that Unsubscribe can name the same set later.
            _channels = channels;
            _pubnub.Subscribe<string>().Channels(channels).Execute();
        }

        public void Unsubscribe()
        {
            if (IsConnected)
            {
                _pubnub?.Unsubscribe<string>().Channels(_channels).Execute();
                // The channel list is cleared but the client stays alive, so CleanUp is still
                // needed to destroy it.
                _channels = null;
            }
        }

        public void CleanUp()
        {
            if (_pubnub != null)
            {
                _pubnub.RemoveListener(_subscribeCallback);
                _pubnub.Destroy();
                _pubnub = null;
            }

            IsConnected = false;
        }

        private void OnMessageCallback(Pubnub pubnub, PNMessageResult<object> message)
        {
            if (message != null)
            {
                // The payload is turned back into text and deserialized with the client's JSON
                // library. A message that deserializes to null is dropped without raising the
                // event.
                var msg = pubnub.JsonPluggableLibrary.DeserializeToObject<PubnubMessageResult>(message.Message.ToString());
                if (msg != null)
                {
                    MessageReceived?.Invoke(msg);
                }
            }
        }
        
        private void OnStatusCallback(Pubnub pubnub, PNStatus status)
        {
            // Only subscribe and unsubscribe operations change IsConnected. Other status
            // categories, such as errors or timeouts, leave it unchanged.
            switch (status.Operation)
            {
                case PNOperationType.PNSubscribeOperation:
                case PNOperationType.PNUnsubscribeOperation:
                    switch (status.Category)
                    {
                        case PNStatusCategory.PNConnectedCategory:
                        case PNStatusCategory.PNReconnectedCategory:
                            IsConnected = true;
                            break;

                        case PNStatusCategory.PNDisconnectedCategory:
                        case PNStatusCategory.PNUnexpectedDisconnectCategory:
                            IsConnected = false;
                            break;
                    }
                    break;
            }
        }
    }
}
