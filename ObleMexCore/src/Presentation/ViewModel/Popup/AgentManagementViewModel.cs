/*
 * Hosts a popup for editing one agent, made of several part view models kept in a dictionary keyed
 * by the part enum. SetParameters builds the parts from an Agent and subscribes to each part's
 * ForceClosed event. It then picks the first part, and every new selection runs that part's
 * Loaded. Switching parts or closing the window asks the user to confirm when the selected part
 * has unsaved changes, unless a part has forced the close. OnClosed detaches the handlers and
 * calls Closed on every part. OnClosing reads SelectedPart.HasChanged, so a part is expected to be
 * selected by then.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.ViewModel.Popup.SubPage;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    /// <summary>
    /// AgentManagementWindow(.xaml) 뷰모델
    /// </summary>
    public class AgentManagementViewModel : ManagerViewModelBase
    {
        /// <summary>
        /// Most of these services are only passed on to the part view models built in
        /// SetParameters; this class itself uses only the navigation and alert services.
        /// </summary>
        private readonly IAuthService _authService;
        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;

        /// <summary>
        /// Set by ManagementPart_ForceClosed, so the close that follows skips the unsaved-changes
        /// question in OnClosing.
        /// </summary>
        private bool _forceClosed;
        private IAgentManagementPart _selectedPart;
        private string _windowTitle;
        private ICommand _changePartCommand;

        /// <summary>
        /// 옮기려는 Part
        /// </summary>
        public IAgentManagementPart SelectedPart
        {
            get => _selectedPart;
            set
            {
                // SetProperty returns false when the same part is assigned again, so re-selecting
                // the current part does not reload it; in the designer the load is skipped
                // entirely.
                if (SetProperty(ref _selectedPart, value) && !IsInDesignMode)
                {
                    LoadPart();
                }
            }
        }

        /// <summary>
        /// 페이지의 상단의 제목으로 쓰이는 문자열
        /// </summary>
        public string WindowTitle
        {
            get => _windowTitle;
            set => SetProperty(ref _windowTitle, value);
        }

        /// <summary>
        /// Part를 변경하는 커멘드
        /// </summary>
        public ICommand ChangePartCommand => _changePartCommand ??= new RelayCommand<IAgentManagementPart>(ChangePart);

        /// <summary>
        /// 각각의 업무 목적에 따른 Part 목록들
        /// </summary>
        public Dictionary<AgentManagementPart, IAgentManagementPart> ManagementParts { get; } = new Dictionary<AgentManagementPart, IAgentManagementPart>();

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="authService"></param>
        /// <param name="partnerService"></param>
        /// <param name="userSettingsService"></param>
        /// <param name="navigationService"></param>
        /// <param name="alertService"></param>
        /// <param name="apiErrorService"></param>
        public AgentManagementViewModel(IAuthService authService, IPartnerService partnerService, IUserSettingsService userSettingsService, INavigationService navigationService, IAlertService alertService, IApiErrorService apiErrorService)
        {
            // Only stores the services; the dictionary stays empty until SetParameters is called.
            _authService = authService;
            _partnerService = partnerService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;
        }

        /// <summary>
        /// Designer-only constructor: outside design mode it throws before any part is built. The
        /// SelectedPart assignment does not load the part, because the setter checks
        /// IsInDesignMode.
        /// </summary>
        public AgentManagementViewModel()
        {
            if (!IsInDesignMode)
                throw new DesignTimeConstructorException();

            ManagementParts.Add(AgentManagementPart.Basic, new AgentBasicViewModel());
            ManagementParts.Add(AgentManagementPart.UnsharedStores, new AgentUnsharedStoresViewModel());
            SelectedPart = ManagementParts[AgentManagementPart.Basic];
        }

        /// <summary>
        /// 처음 보여줄 Part와 대상 Agent를 전달받아 Part 목록을 구성
        /// </summary>
        /// <param name="parameters"></param>
        public override void SetParameters(params object[] parameters)
        {
            // Expects at least two values, the requested first part at index 0 and the Agent at
            // index 1; any other input leaves the dictionary empty and SelectedPart null.
            if (parameters != null && parameters.Length > 1)
            {
                if (parameters[0] is AgentManagementPart part && parameters[1] is Agent agent)
                {
                    WindowTitle = $"{agent.Name}-{Properties.Resources.modify_agent}";
                    // The Basic part is added for every agent, which is what lets the fallback
                    // lookup below always succeed.
                    ManagementParts.Add(AgentManagementPart.Basic, new AgentBasicViewModel(agent, _authService, _partnerService, _userSettingsService, _alertService, _apiErrorService));

                    // AI 배차를 사용하지 않는 지점일 때만 미공유 상점 Part를 보여줌
                    if (agent.Partner?.IsAiDispatchEnabled != true)
                    {
                        // When this part is skipped, asking for UnsharedStores as the first part
                        // makes the lookup below fall back to the Basic part.
                        ManagementParts.Add(AgentManagementPart.UnsharedStores, new AgentUnsharedStoresViewModel(agent, _authService, _partnerService, _userSettingsService, _navigationService, _alertService, _apiErrorService));
                    }

                    // Subscribes only after all parts are added, so each part that exists gets
                    // exactly one handler.
                    ManagementParts.ForEach(e => e.Value.ForceClosed += ManagementPart_ForceClosed);
                    // Assigning through the property, not the field, makes the chosen part's
                    // Loaded run. For example, requesting Basic selects the Basic view model and
                    // loads it.
                    SelectedPart = ManagementParts.TryGetValue(part, out var firstPart) ? firstPart : ManagementParts[AgentManagementPart.Basic];
                }
            }
        }

        protected override void OnClosed()
        {
            // Handlers are detached before the parts are told to close, so a ForceClosed raised
            // during a part's teardown no longer reaches this window.
            base.OnClosed();

            ManagementParts.ForEach(e => e.Value.ForceClosed -= ManagementPart_ForceClosed);
            // Every part receives Closed, including parts that were never selected or loaded.
            ManagementParts.Values.ForEach(e => e.Closed());
        }

        protected override void OnClosing(CancelEventArgs args)
        {
            base.OnClosing(args);

            if (_forceClosed)
                return;

            // Only the selected part is checked; leaving any other part already went through
            // CanChangePart.
            if (SelectedPart.HasChanged)
            {
                // ShowQuestion's answer is negated: agreeing to close leaves Cancel false,
                // declining cancels the close.
                args.Cancel = !_alertService.ShowQuestion($"{Properties.Resources.check_out_the_changes}\n{Properties.Resources.close_the_page_without_saving}", false);
            }
        }

        /// <summary>
        /// SelectedPart가 Seleced된 다음 작동, 내부적으로 데이터 로드 실행
        /// </summary>
        private void LoadPart()
        {
            // Runs from the setter after the new value is stored, so this loads the newly selected
            // part.
            SelectedPart.Loaded();
        }

        /// <summary>
        /// CommandParameter로 들어온 Part로 바꾸는 커멘드 실행, Overlay 문제때문에 선언후 바로 실행될 수 있도록 코딩됨
        /// </summary>
        /// <param name="part"></param>
        private void ChangePart(IAgentManagementPart part)
        {
            // When the same part is clicked or the user declines to leave unsaved changes, the
            // else branch raises PropertyChanged with the value unchanged. Bound views then
            // re-read SelectedPart and return to the part that is still current.
            if (!ReferenceEquals(part, SelectedPart) && CanChangePart())
            {
                SelectedPart = part;
            }
            else
            {
                OnPropertyChanged(nameof(SelectedPart));
            }
        }

        /// <summary>
        /// SelectedPart에서 변경사항만 없으면 true
        /// </summary>
        /// <returns></returns>
        private bool CanChangePart()
        {
            // A null part or a part without changes passes without a prompt; otherwise the user's
            // answer decides.
            return SelectedPart?.HasChanged != true || _alertService.ShowQuestion($"{Properties.Resources.check_out_the_changes}\n{Properties.Resources.move_the_page_without_saving}", false);
        }

        private void ManagementPart_ForceClosed(object sender, EventArgs e)
        {
            // The flag is set before the close message is sent, so the OnClosing run caused by
            // that message does not ask about unsaved changes.
            _forceClosed = true;
            _navigationService.Remove(this);
            SendCloseMessage();
        }
    }
}
