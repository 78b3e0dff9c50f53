/*
 * Turns analytics messages from the messenger into GA4 Measurement Protocol posts. Initialize
 * makes a fresh client id and registers three handlers. Each handler builds a parameter dictionary
 * and passes it, with an event name, to Send. Send reads the keys, builds the URL and JSON body,
 * and starts PostAsync without waiting for it. The handlers share only the client id and
 * CurrentView; Cleanup removes the handlers and clears CurrentView.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using CommunityToolkit.Mvvm.Messaging;

using log4net;

using Newtonsoft.Json;

using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Infrastructure.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;

namespace ObleMex.Core.Infrastructure.Service.GoogleAnalytics
{
    /// <summary>
    /// Sends the AnalyticsSend*Message messages to GA4 through the Measurement Protocol: one POST
    /// of {client_id, events:[{name, params}]} per message, with the keys from
    /// IUserSettingsService.AnalyticsApiKey as query parameters. Without both keys nothing is sent.
    /// Sending runs in the background; a failure is logged and never reaches the sender.
    /// </summary>
    public class GoogleAnalyticsService : IAnalyticsService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(GoogleAnalyticsService));

        /// <summary>
        /// A single client shared by every post of every instance.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();

        private readonly IUserSettingsService _userSettingsService;

        /// <summary>
        /// Anonymous id of this session, made anew by each Initialize.
        /// </summary>
        private string _clientId;

        /// <summary>
        /// SendView sets this before Send checks the keys, so it changes even when nothing is
        /// posted.
        /// </summary>
        public string CurrentView { get; private set; }

        public GoogleAnalyticsService(IUserSettingsService userSettingsService)
        {
            _userSettingsService = userSettingsService;
        }

        public void Initialize()
        {
            // A new id on each Initialize, so events after Cleanup and a new Initialize are not
            // linked to earlier ones.
            _clientId = Guid.NewGuid().ToString();

            // The messenger calls these handlers on the thread that sends the message. Calling
            // Initialize again without Cleanup registers the same types twice, which the messenger
            // rejects by throwing.
            WeakReferenceMessenger.Default.Register<AnalyticsSendEventMessage>(this, (r, m) => SendEvent(m));
            WeakReferenceMessenger.Default.Register<AnalyticsSendViewMessage>(this, (r, m) => SendView(m));
            WeakReferenceMessenger.Default.Register<AnalyticsSendExceptionMessage>(this, (r, m) => SendException(m));
        }

        public void Cleanup()
        {
            // Removes all three registrations at once; _clientId stays until the next Initialize.
            WeakReferenceMessenger.Default.UnregisterAll(this);
            CurrentView = null;
        }

        private void SendEvent(AnalyticsSendEventMessage message)
        {
            var parameters = new Dictionary<string, object>();
            // A null action or label is left out of params rather than sent as null; value is
            // always included, and Category becomes the event name.
            if (message.Action != null)
                parameters["action"] = message.Action;
            if (message.Label != null)
                parameters["label"] = message.Label;
            parameters["value"] = message.Value;

            Send(message.Category, parameters);
        }

        private void SendView(AnalyticsSendViewMessage message)
        {
            CurrentView = message.ViewTitle;

            Send("page_view", new Dictionary<string, object> { ["page_title"] = message.ViewTitle });
        }

        private void SendException(AnalyticsSendExceptionMessage message)
        {
            // With a null Exception both parts of the description are empty, so it reads just ":
            // ".
            var parameters = new Dictionary<string, object>
            {
                ["description"] = $"{message.Exception?.GetType().Name}: {message.Exception?.Message}",
                ["fatal"] = message.IsFatal
            };
            if (message.AdditionalInfo != null)
                parameters["additional_info"] = message.AdditionalInfo;

            Send("exception", parameters);
        }

        private void Send(string eventName, Dictionary<string, object> parameters)
        {
            var key = _userSettingsService.AnalyticsApiKey;
            // The keys are read on every send, so keys set later take effect at once; a missing
            // key object also returns here.
            if (string.IsNullOrEmpty(key?.ApiSecret) || string.IsNullOrEmpty(key?.MeasurementId))
                return;

            // Escaping keeps characters such as & or = in a key from breaking the query string.
            var url = $"{InfraVariables.GoogleAnalytics4EventUrl}?measurement_id={Uri.EscapeDataString(key.MeasurementId)}&api_secret={Uri.EscapeDataString(key.ApiSecret)}";
            // For a view titled Map this gives
            // {"client_id":"…","events":[{"name":"page_view","params":{"page_title":"Map"}}]}.
            var body = JsonConvert.SerializeObject(new
            {
                client_id = _clientId,
                events = new[] { new { name = eventName, @params = parameters } }
            });

            // The task is discarded, so the caller never waits on the network; PostAsync catches
            // its own errors.
            _ = PostAsync(url, body, eventName);
        }

        private static async Task PostAsync(string url, string body, string eventName)
        {
            try
            {
                using (var content = new StringContent(body, Encoding.UTF8, "application/json"))
                using (var response = await _httpClient.PostAsync(url, content).ConfigureAwait(false))
                {
                    // A failed status is only logged with its number, for example GA[exception] >>
                    // 400, and is not retried.
                    if (!response.IsSuccessStatusCode)
                        _logger.Warn($"GA[{eventName}] >> {(int)response.StatusCode}");
                }
            }
            catch (Exception ex)
            {
                _logger.Warn($"GA[{eventName}] >> {ex.Message}");
            }
        }
    }
}
