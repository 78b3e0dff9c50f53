/*
 * Hosts a certification web page in a popup and turns the page's result into a partner-service
 * update. The constructor builds the page URL from user settings and subscribes to the script
 * handler's CertificationCompleted event. ExternalBridgeScript gives the page a
 * window.external.handleCertResult function that forwards to the WebView2 host object. When a
 * result arrives, a valid one is sent to the partner service and the returned data is broadcast
 * under the CallViewModelType.Name token, while an invalid one shows an error. In both cases the
 * popup then removes itself on the UI thread, and unloading the view unsubscribes the handler and
 * tells the script executor to close.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Script;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class CertificationViewModel : ManagerViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;
        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;
        public CertificationScriptHandler ScriptHandler { get; }
        public CertificationScriptExecutor ScriptExecutor { get; }
        public Uri CertificationUrl { get; }

        #region Script

        /// <summary>
        /// Injected into the page so it can call window.external.handleCertResult(recCert,
        /// certNum). It defines that function only when the page has none, and forwards both
        /// arguments synchronously to the host object registered as external, with recCert first.
        /// </summary>
        public string ExternalBridgeScript { get; } = "(function() {" +
            "if (!window.external || !window.external.handleCertResult) {" +
            "window.external = {" +
            "handleCertResult: function(recCert, certNum) { window.chrome.webview.hostObjects.sync.external.HandleCertResult(recCert, certNum); }" +
            "};" +
            "}" +
            "})();";

        private ICommand _certificationUnloadedCommand;
        /// <summary>
        /// Bound to the view's unload. It detaches the completion handler first, so an event raised
        /// after the popup closes no longer reaches this view model, then closes the script side.
        /// </summary>
        public ICommand CertificationUnloadedCommandCommand => _certificationUnloadedCommand ?? (_certificationUnloadedCommand = new RelayCommand(CloseCertification));

        private ICommand _scriptErrorOccurredCommand;
        public ICommand ScriptErrorOccurredCommand => _scriptErrorOccurredCommand ?? (_scriptErrorOccurredCommand = new RelayCommand<ScriptException>(HandleScriptErrorOccurred));
        #endregion

        public CertificationViewModel(IUserSettingsService userSettingsService, INavigationService navigationService,
            IAlertService alertService, IPartnerService partnerService)
        {
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;
            _alertService = alertService;
            _partnerService = partnerService;

            // new Uri throws if the configured certification URL is null or not an absolute URI,
            // so the popup cannot be constructed in that case.
            CertificationUrl = new Uri(_userSettingsService.CertificationUrl);

            ScriptHandler = new CertificationScriptHandler();
            ScriptHandler.CertificationCompleted += ScriptHandler_CertificationCompleted;
            ScriptExecutor = new CertificationScriptExecutor();
        }

        /// <summary>
        /// Returns the service's Data on success and null on any failure, which the caller treats
        /// as nothing to broadcast; failure details are not passed on.
        /// </summary>
        private async Task<string> UpdateCertification(string certNum, string recCert)
        {
            var response = await _partnerService.UpdateCertificationAsync(certNum, recCert);
            if (response.IsSuccess)
            {
                return response.Data;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Runs as an async void event handler, so exceptions from the awaited service call are not
        /// observed by whoever raised the event.
        /// </summary>
        private async void ScriptHandler_CertificationCompleted(object sender, CertificationResult result)
        {
            if (result.IsValid)
            {
                var data = await UpdateCertification(result.CertNum, result.RecCert);
                if (data != null)
                {
                    // Only a non-null payload is broadcast; a failed update still falls through
                    // and closes the popup without a message.
                    WeakReferenceMessenger.Default.Send(data, CallViewModelType.Name);
                }
            }
            else
            {
                _alertService.ShowMessage(Resources.msg_error_certification);
            }

            // Removal is dispatched to the UI thread, whichever thread the handler resumed on
            // after the await.
            await UIThreadHelper.UIDispatcher.InvokeAsync(() =>
            {
                _navigationService.Remove(this);
            });
        }

        private void CloseCertification()
        {
            ScriptHandler.CertificationCompleted -= ScriptHandler_CertificationCompleted;

            ScriptExecutor.CloseCertification();
        }

        /// <summary>
        /// Forwards script errors to SendExceptionToGA, using the exception's Parameter text, or
        /// null when there is none, as the extra detail.
        /// </summary>
        private void HandleScriptErrorOccurred(ScriptException exception)
        {
            _alertService.SendExceptionToGA(exception, exception.Parameter?.ToString());
        }
    }
}
