/*
 * Base for the store management tab view models. Subclasses supply Title and LoadAsync, while this
 * class holds the injected services, forwards manager password checks to MethodHelper and turns
 * API errors into alerts. Some error codes also raise ForceClosed so the host can leave the tab.
 * The parameterless constructor is for the designer only and throws outside design mode, so
 * running code must use the four-service constructor.
 */
using System;
using System.Threading.Tasks;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Helper
{
    /// <summary>
    /// 제휴사 관리의 탭 ViewModelBase
    /// </summary>
    public abstract class StoreManagementPartViewModelBase : ViewModelBase, IStoreManagementPart
    {
        #region Fields

        /// <summary>
        /// Protected so subclasses can show their own alerts; the other services stay private and
        /// are reached through ValidateManagerPassword and HandleError.
        /// </summary>
        protected readonly IAlertService AlertService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly IApiErrorService _apiErrorService;
        private readonly IAuthService _authService;

        #endregion

        #region Properties

        public abstract string Title { get; }
        /// <summary>
        /// Raised from HandleError when a store policy, status or point account error means the tab
        /// can no longer be used.
        /// </summary>
        public event EventHandler ForceClosed;

        /// <summary>
        /// 가맹점 아이디
        /// </summary>
        public long StoreId { get; set; }

        /// <summary>
        /// 변경사항 확인
        /// </summary>
        public virtual bool HasChanged { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="userSettingsService"></param>
        /// <param name="alertService"></param>
        /// <param name="apiErrorService"></param>
        /// <param name="authService"></param>
        public StoreManagementPartViewModelBase(
            IUserSettingsService userSettingsService,
            IAlertService alertService,
            IApiErrorService apiErrorService,
            IAuthService authService)
        {
            _userSettingsService = userSettingsService;
            AlertService = alertService;
            _apiErrorService = apiErrorService;
            _authService = authService;
        }
        
        /// <summary>
        /// 디자이너를 위한 기본 생성자
        /// </summary>
        public StoreManagementPartViewModelBase()
        {
            // Outside design mode this constructor would leave every service null, so it throws
            // instead.
            if (!IsInDesignMode)
            {
                throw new DesignTimeConstructorException();
            }
        }

        #endregion

        #region Methods

        public abstract Task LoadAsync();

        /// <summary>
        /// 매니저 비밀번호 검증
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        protected async Task<bool> ValidateManagerPassword(string password)
        {
            // Logs in again with the current user's id and the given password; a blank password is
            // rejected locally with a message, and a failed login shows a mismatch message only
            // when the response carries an error.
            var result = await MethodHelper.ValidateManagerPassword(password, _authService, AlertService, _userSettingsService);
            return result;
        }

        /// <summary>
        ///     공통 에러 코드 처리
        /// </summary>
        /// <param name="error"></param>
        protected void HandleError(ApiError error)
        {
            if (error == null)
                return;

            // Each branch shows exactly one message; only the first two groups also close the tab.
            switch (error.ErrorCode)
            {
                // Policy, status and monitoring partner changes are shown as an error box, then
                // the tab is force closed.
                case ErrorCode.STORE_CHECK_POLICY_IS_DISABLED:
                case ErrorCode.STORE_EDIT_POLICY_IS_FALSE:
                case ErrorCode.STORE_EDIT_POLICY_IS_DISABLED:
                case ErrorCode.ASSIGNED_MONITORING_PARTNER_OF_STORE_IS_CHANGED:
                case ErrorCode.CAN_NOT_CHECK_STORE_BECAUSE_STORE_OPERATING_STATUS:
                case ErrorCode.CAN_NOT_CHECK_CORPORATE_STORE:
                case ErrorCode.CAN_NOT_EDIT_STORE_BECAUSE_STORE_STATUS:
                    AlertService.ShowMessage(error.Message, Resources.error, System.Windows.MessageBoxImage.Hand, System.Windows.MessageBoxButton.OK,
                        false);
                    ForceClosed?.Invoke(this, EventArgs.Empty);
                    break;

                // Shown through the API error service, and the tab is closed as well.
                case ErrorCode.CAN_NOT_CHECK_STORE_BECAUSE_NOT_FOUND_POINT_ACCOUNT:
                    _apiErrorService.ShowMessage(error);

                    // Vroong를 포인트 계좌에 추가하지 않고, 가맹점 권한 확인 요청이 올경우 이전 화면으로 돌아감 
                    ForceClosed?.Invoke(this, EventArgs.Empty);
                    break;

                // Daily change limit: a fixed resource message is shown and the tab stays open.
                case ErrorCode.EXCEED_UPDATE_BUYING_POSSIBLE_UPDATE_DAILY_COUNT:
                    AlertService.ShowMessage(Resources.exceed_update_buying_possible_update_daily_count, Resources.agent_buying_cant_changed, System.Windows.MessageBoxImage.Asterisk, System.Windows.MessageBoxButton.OK, false);
                    break;

                // Every other code is shown by the API error service without closing the tab.
                default:
                    _apiErrorService.ShowMessage(error);
                    break;
            }
        }

        #endregion
    }
}
