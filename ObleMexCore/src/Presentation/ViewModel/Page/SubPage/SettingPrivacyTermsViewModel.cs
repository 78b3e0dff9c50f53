/*
 * Lists the informed agreements from the terms-of-use service and lets the user agree to or
 * decline the selected one. Agreeing to an agreement that requires certification first opens the
 * certification page, which hands back a certificate ID through the messenger into _certId. The
 * signature is then sent for the agreement's latest version, and success removes this page from
 * navigation. The list is then reloaded with the same agreement selected again by its Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Domain.Model.TermsOfUse;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    public class SettingPrivacyTermsViewModel : ManagerViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SettingPrivacyTermsViewModel));

        private readonly ITermsOfUseService _termsOfUseService;
        private readonly INavigationService _navigationService;
        private readonly IApiErrorService _apiErrorService;

        /// <summary>
        /// Set by the certification page through the messenger during VerifyCertification. It is
        /// sent with every signature and is cleared before each verification starts.
        /// </summary>
        private string _certId;

        private List<InformedAgreement> _agreements;
        public List<InformedAgreement> Agreements
        {
            get => _agreements;
            set => SetProperty(ref _agreements, value);
        }

        private InformedAgreement _selectedAgreement;
        public InformedAgreement SelectedAgreement
        {
            get => _selectedAgreement;
            set
            {
                // A new selection resets the content index to the first entry.
                if (SetProperty(ref _selectedAgreement, value)) AgreementContentIndex = 0;
            }
        }

        private int _agreementContentIndex;
        public int AgreementContentIndex
        {
            get => _agreementContentIndex;
            set => SetProperty(ref _agreementContentIndex, value);
        }

        private ICommand _agreeCommand;
        /// <summary>
        /// The command parameter is a bool: true agrees, false declines.
        /// </summary>
        public ICommand AgreeCommand => _agreeCommand ?? (_agreeCommand = new RelayCommand<bool>(OnAgree));

        public SettingPrivacyTermsViewModel(ITermsOfUseService termsOfUseService, INavigationService navigationService, IApiErrorService apiErrorService)
        {
            _termsOfUseService = termsOfUseService;
            _navigationService = navigationService;
            _apiErrorService = apiErrorService;
        }

        public SettingPrivacyTermsViewModel()
        {
            if (IsInDesignMode)
            {
                CreateDesignData();
                return;
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// async void because it overrides a void method; Loading stays on for the whole reload.
        /// </summary>
        public override async void OnRefresh()
        {
            Loading(true);

            await Refresh();

            Loading(false);
        }

        /// <summary>
        /// selectedId keeps the same agreement selected after a reload; if no item has that Id,
        /// SelectedAgreement becomes null.
        /// </summary>
        private async Task Refresh(int? selectedId = null)
        {
            IApiResponse<IEnumerable<InformedAgreement>> response = await _termsOfUseService.GetInformedAgreementsAsync();

            // The current list is emptied in place before the result is checked, so a failed or
            // empty response leaves Agreements empty and the selection as it was.
            Agreements?.Clear();

            if (response.IsSuccess)
            {
                if (response.Data?.Any() == true)
                {
                    Agreements = response.Data.ToList();
                    SelectedAgreement = selectedId != null ? Agreements.FirstOrDefault(a => a.Id == selectedId) : Agreements.FirstOrDefault();
                }
            }
        }

        private async void OnAgree(bool agreed)
        {
            Loading(true);

            // Loading is already on, so it is turned off before returning.
            if (SelectedAgreement == null)
            {
                Loading(false);
                return;
            }

            if (agreed)
            {
                // Only agreeing to an agreement that requires certification goes through the
                // certification page; declining never does.
                if (SelectedAgreement.CertificationRequired == true)
                {
                    // Cleared so a certificate ID from an earlier verification is not sent again.
                    _certId = null;
                    VerifyCertification();
                }
            }

            // Runs even when verification was needed and no certificate ID came back; the server
            // then refuses the signature.
            await SignAgreement(SelectedAgreement, agreed);

            // Reloads and reselects the same agreement by its Id, so the view stays on it.
            await Refresh(SelectedAgreement.Id);

            Loading(false);
        }

        private async Task SignAgreement(InformedAgreement agreement, bool agreed)
        {
            // Sends one SignAgreement built from the agreement's Id and LastestVersion; Id.Value
            // throws if Id is null.
            IApiResponse response = await _termsOfUseService.SignAgreementsAsync(_certId, new List<SignAgreement> { new SignAgreement(agreement.Id.Value, agreement.LastestVersion, agreed) });

            if (response.IsSuccess)
            {
                // On success this page is removed from navigation before OnAgree reloads the list.
                _navigationService.Remove(this);
            }
            else
            {
                _apiErrorService.ShowMessage(response.Error);
            }
        }

        private void VerifyCertification()
        {
            // Listens for a string message on the token named after this class and stores it in
            // _certId.
            WeakReferenceMessenger.Default.Register<string, string>(this, nameof(SettingPrivacyTermsViewModel),
                (r, m) => { _certId = m; });

            _navigationService.NavigateTo(ViewModelType.Certification);

            // Unregisters right after NavigateTo returns, so only a message sent before that point
            // is stored.
            WeakReferenceMessenger.Default.Unregister<string, string>(this, nameof(SettingPrivacyTermsViewModel));
        }

        /// <summary>
        /// Design-time sample with two agreements; selecting the first, which has three content
        /// entries, sets the content index to 0.
        /// </summary>
        private void CreateDesignData()
        {
            Agreements = new List<InformedAgreement>
            {
                new InformedAgreement
                {
                    Agreed = true,
                    IsOptional = true,
                    HistoryRequired = true,
                    Title = "약관 타이틀1",
                    Contents = new List<AgreementContent>
                    {
                        new AgreementContent{Date = "2020-06-24", Content = "약관1이 변경되었어요 1" },
                        new AgreementContent{Date = "2020-01-14", Content = "약관1이 변경되었어요 2" },
                        new AgreementContent{Date = "2020-01-10", Content = "약관1이 변경되었어요 3" }
                    }
                },
                new InformedAgreement
                {
                    Agreed = true,
                    HistoryRequired = false,
                    Title = "약관 타이틀2",
                    Contents = new List<AgreementContent>
                    {
                        new AgreementContent{Date = "2020-06-24", Content = "약관2가 변경되었어요 1" }
                    }
                }
            };

            SelectedAgreement = Agreements[0];
        }
    }
}
