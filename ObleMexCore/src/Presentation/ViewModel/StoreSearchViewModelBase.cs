using System.Collections.Generic;
using System.Linq;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Domain.Model.Store;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel
{
    /// <summary>
    /// 가게 검색 ViewModelBase: the search conditions and paging shared by the store lists, and the
    /// search parameter built from them. Subclasses run the search and keep the results.
    /// </summary>
    public abstract class StoreSearchViewModelBase : ManagerViewModelBase
    {
        #region Fields

        protected readonly IStoreService StoreService;
        protected readonly IUserSettingsService UserSettingsService;
        protected readonly INavigationService NavigationService;
        protected readonly IApiErrorService ApiErrorService;

        /// <summary>
        /// Paging state handed to MethodHelper.VerifyPage by reference.
        /// </summary>
        protected int PageCount;
        protected int PageIndex;
        protected long TotalItemCount;

        private EnumItem<StoreManageType?> _selectedManageType;
        private EnumItem<StoreStatus> _selectedOperatingStatus;
        private int _selectedSearchOptionIndex;
        private string _searchKeyword;
        private bool _isNewStore;
        private PartnerInfo _selectedMonitoringPartner;

        #endregion

        #region Properties

        /// <summary>
        /// 관리 유형; the null entry searches every type.
        /// </summary>
        public EnumHashSet<StoreManageType?> ManageTypes { get; } = EnumHashSet<StoreManageType?>.CreateWithDefault(Resources.all);

        public EnumItem<StoreManageType?> SelectedManageType
        {
            get => _selectedManageType;
            set => SetProperty(ref _selectedManageType, value);
        }

        /// <summary>
        /// 운영 상태
        /// </summary>
        public EnumHashSet<StoreStatus> OperatingStatuses { get; } = EnumHashSet<StoreStatus>.Create();

        public EnumItem<StoreStatus> SelectedOperatingStatus
        {
            get => _selectedOperatingStatus;
            set => SetProperty(ref _selectedOperatingStatus, value);
        }

        /// <summary>
        /// 검색 유형: 0 searches by store name, 1 by address.
        /// </summary>
        public List<string> SearchOptionList { get; } = new List<string>
        {
            Resources.store_name, // 0
            "가게 주소"            // 1
        };

        public int SelectedSearchOptionIndex
        {
            get => _selectedSearchOptionIndex;
            set => SetProperty(ref _selectedSearchOptionIndex, value);
        }

        public string SearchKeyword
        {
            get => _searchKeyword;
            set => SetProperty(ref _searchKeyword, value);
        }

        /// <summary>
        /// 신규 상점만 검색
        /// </summary>
        public bool IsNewStore
        {
            get => _isNewStore;
            set => SetProperty(ref _isNewStore, value);
        }

        /// <summary>
        /// 멀티지점 사용 여부
        /// </summary>
        public bool IsUsedMultiPartnerMonitoring { get; }

        /// <summary>
        /// 멀티지점
        /// </summary>
        public List<PartnerInfo> MonitoringPartners { get; }

        /// <summary>
        /// 검색할 모니터링 지점 (멀티지점 사용 시)
        /// </summary>
        public PartnerInfo SelectedMonitoringPartner
        {
            get => _selectedMonitoringPartner;
            set => SetProperty(ref _selectedMonitoringPartner, value);
        }

        #endregion

        #region Constructors

        protected StoreSearchViewModelBase(
            IStoreService storeService,
            IUserSettingsService userSettingsService,
            INavigationService navigationService,
            IApiErrorService apiErrorService)
        {
            StoreService = storeService;
            UserSettingsService = userSettingsService;
            NavigationService = navigationService;
            ApiErrorService = apiErrorService;

            SelectedManageType = ManageTypes.Default;
            SelectedOperatingStatus = OperatingStatuses.GetByValue(StoreStatus.Operating);

            // With multi-partner monitoring the list starts on the current partner, or on the
            // first one when the current partner is not among them.
            IsUsedMultiPartnerMonitoring = userSettingsService.IsUsedMultiPartnerMonitoring;
            if (IsUsedMultiPartnerMonitoring)
            {
                MonitoringPartners = userSettingsService.MultiPartners;
                SelectedMonitoringPartner = MonitoringPartners?.FirstOrDefault(p => p.PartnerId == userSettingsService.User.CurrentPartner?.Id)
                                            ?? MonitoringPartners?.FirstOrDefault();
            }
        }

        /// <summary>
        /// 디자이너를 위한 기본 생성자; the subclasses throw outside the designer.
        /// </summary>
        protected StoreSearchViewModelBase()
        {
            SelectedOperatingStatus = OperatingStatuses.GetByValue(StoreStatus.Operating);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the store search from the current conditions and PageIndex. A blank keyword
        /// searches without one; an unchecked IsNewStore does not filter on it.
        /// </summary>
        protected FindStoresParam MakeSearchParam()
        {
            var keyword = string.IsNullOrWhiteSpace(SearchKeyword) ? null : SearchKeyword.Trim();

            return new FindStoresParam
            {
                MonitoringPartnerId = IsUsedMultiPartnerMonitoring
                                          ? SelectedMonitoringPartner?.PartnerId
                                          : UserSettingsService.User.CurrentPartner?.Id,
                Name = SelectedSearchOptionIndex == 0 ? keyword : null,
                Address = SelectedSearchOptionIndex == 1 ? keyword : null,
                OperatingStatus = SelectedOperatingStatus.Value,
                IsNew = IsNewStore ? true : null,
                PrepaidProtectServiceSubscribedStatuses = MethodHelper.CreateEnumList<PrepaidProtectServiceSubscribedStatus>(),
                ManageType = SelectedManageType?.Value,
                Page = PageIndex,
                Size = MethodHelper.StoreSearchPageSize
            };
        }

        #endregion
    }
}
