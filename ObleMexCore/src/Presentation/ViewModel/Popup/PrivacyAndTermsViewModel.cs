/*
 * Asks the user to accept terms-of-use agreements that are passed in as parameters, each wrapped
 * in a checkable item. The check commands keep the "agree all" box and the individual boxes in
 * step and re-query CanExecute. Agreeing may first open a certification view to obtain an id, then
 * signs every agreement with its checked state. Closing without agreeing signs them all as
 * refused, and only when none is required. After a successful sign the popup removes itself, and
 * on close it sends a refresh message.
 */
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Model.TermsOfUse;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.ViewModel.Page;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    /// <summary>
    /// 개인정보 처리방침 약관 동의 ViewModel
    /// </summary>
    public class PrivacyAndTermsViewModel : ManagerViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly ITermsOfUseService _termsOfUseService;
        private readonly IApiErrorService _apiErrorService;


        /// <summary>
        /// Set only by a message received during VerifyCertification, and otherwise null; it is
        /// passed as-is to SignAgreementsAsync.
        /// </summary>
        private string _certId;
        private bool _isCertificationRequired;
        /// <summary>
        /// Becomes true only after a successful sign, and this lets OnClosing allow the close that
        /// follows.
        /// </summary>
        private bool _signed;
        private bool _isAgreeAll;
        private ICommand _agreeEachClickCommand;
        private ICommand _agreeAllClickCommand;
        private ICommand _agreeCommand;
        private ICommand _closeCommand;

        public bool IsCertificationRequired
        {
            get => _isCertificationRequired;
            set => SetProperty(ref _isCertificationRequired, value);
        }

        public bool IsAgreeAll
        {
            get => _isAgreeAll;
            set => SetProperty(ref _isAgreeAll, value);
        }

        public ICommand AgreeEachClickCommand
        {
            get
            {
                return _agreeEachClickCommand ??= new RelayCommand(() =>
                {
                    // After a single item is toggled the all box follows the items, then the
                    // commands re-query CanExecute so Agree and Close update.
                    IsAgreeAll = Agreements.IsAllChecked;
                    CommandHelper.NotifyCanExecuteChanged(this);
                });
            }
        }

        public ICommand AgreeAllClickCommand
        {
            get
            {
                return _agreeAllClickCommand ??= new RelayCommand(() =>
                {
                    // Applies the all box's current value to every item.
                    Agreements.CheckAllItems(IsAgreeAll);
                    CommandHelper.NotifyCanExecuteChanged(this);
                });
            }
        }

        public ICommand AgreeCommand
        {
            get
            {
                return _agreeCommand ??= new RelayCommand(Agree, () =>
                {
                    // This CanExecute has a side effect that refreshes IsCertificationRequired, so
                    // the flag Agree reads is only as fresh as the latest CanExecute query.
                    IsCertificationRequired = Agreements.Any(a => a.IsChecked && (a.Item.CertificationRequired == true));
                    // Example: with required A and optional B, checking only A enables the
                    // command, while leaving A unchecked disables it; with no items at all, Any is
                    // false, so it stays disabled.
                    return Agreements.Where(a => a.Item.IsRequired).All(a => a.IsChecked) && Agreements.Any(a => a.IsChecked);
                });
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                // Allowed only when no agreement is required, which is also true for an empty
                // list; it signs with closing set, so every agreement is sent as not agreed.
                return _closeCommand ??= new RelayCommand(async () => await SignAgreements(true), () => Agreements.All(a => !a.Item.IsRequired));
            }
        }

        public CheckItemCollection<Agreement> Agreements { get; } = new CheckItemCollection<Agreement>();

        public PrivacyAndTermsViewModel(
            INavigationService navigationService,
            ITermsOfUseService termsOfUseService,
            IApiErrorService apiErrorService
        )
        {
            _navigationService = navigationService;
            _termsOfUseService = termsOfUseService;
            _apiErrorService = apiErrorService;
        }

        public PrivacyAndTermsViewModel()
        {
            if (IsInDesignMode)
            {
                CreateDesignData();
            }
            else
            {
                // Only the designer may use the parameterless constructor.
                throw new ArgumentException();
            }
        }
        
        public override void SetParameters(params object[] parameters)
        {
            // The first parameter must be an IEnumerable<Agreement>; each call appends items and
            // keeps those already added.
            if (parameters is { Length: > 0 } && parameters[0] is IEnumerable<Agreement> agreements)
            {
                foreach (var agreement in agreements)
                {
                    Agreements.Add(new CheckItem<Agreement>(agreement));                        
                }

            }
        }

        protected override void OnClosing(CancelEventArgs args)
        {
            // A close by the window's frame obeys the rule of CloseCommand; the close that follows
            // a sign always goes through.
            args.Cancel = !_signed && !CloseCommand.CanExecute(null);
        }

        protected override void OnClosed()
        {
            // Listeners registered under SettingViewModel's name receive Refresh on every close,
            // whether or not signing succeeded.
            WeakReferenceMessenger.Default.Send(ViewModelMessage.Refresh, nameof(SettingViewModel));
            base.OnClosed();
        }

        /// <summary>
        /// Certification, when needed, runs before signing so that _certId is set for the request.
        /// </summary>
        private async void Agree()
        {
            if (IsCertificationRequired)
            {
                VerifyCertification();
            }
            await SignAgreements(false);
        }
        
        private async Task SignAgreements(bool closing)
        {
            // Every agreement is sent, not only the checked ones, and each needs a non-null Id or
            // .Value throws; the agreed flag is IsChecked, or false for all when closing.
            var response = await _termsOfUseService.SignAgreementsAsync(_certId, Agreements.Select(e => new SignAgreement(e.Item.Id!.Value, e.Item.Version, !closing && e.IsChecked)));
            if (response.IsSuccess)
            {
                // This is set before Close so that OnClosing does not cancel the removal.
                _signed = true;
                Close();
            }
            else
            {
                // On failure the popup stays open and shows the API error.
                _apiErrorService.ShowMessage(response.Error);
            }
        }

        private void VerifyCertification()
        {
            // Resetting to null keeps an id from an earlier certification from being reused.
            _certId = null;
            WeakReferenceMessenger.Default.Register<string, string>(this, nameof(PrivacyAndTermsViewModel), (_, m) =>
            {
                _certId = m;
            });
            _navigationService.NavigateTo(ViewModelType.Certification);
            // The handler is removed once NavigateTo returns, so only a string sent under this
            // token during that call is stored.
            WeakReferenceMessenger.Default.Unregister<string, string>(this, nameof(PrivacyAndTermsViewModel));
        }
        
        private void Close()
        {
            _navigationService.Remove(this);
        }
        
        /// <summary>
        /// Builds one required and one optional sample agreement for the designer.
        /// </summary>
        private void CreateDesignData()
        {
            var agreement = new Agreement
            {
                Title = "필수 약관 타이틀",
                Description = "필수 약관 동의 설명입니다.",
                Content = $@"<body>
<p><strong>한빛 매니저 이용약관</strong></p>
<p><strong>제 1 조 (목적)</strong></p>
<p>본 약관은 주식회사 한빛(이하 ""회사"")가
       제공하는 &ldquo;한빛 매니저프로그램&rdquo;의 이용과 관련하여 회사와 매니저의 권리, 의무 및 책임사항, 기타 필요한 사항을 규정함을 목적으로 합니다.</p></body>",
                IsRequired = true
            };
            Agreements.Add(new CheckItem<Agreement>(agreement));            
            
            var agreement2 = new Agreement
            {
                Title = "선택 약관 타이틀",
                Description = "선택 약관 동의 설명입니다.",
                Content = @"<p style=""color:blue;""><strong>선택 약관 내용</strong></p>
선택 약관 내용입니다.",
                IsRequired = false
            };
            Agreements.Add(new CheckItem<Agreement>(agreement2));            
        }

        private static readonly ILog _logger = LogManager.GetLogger(typeof(PrivacyAndTermsViewModel));
    }
}
