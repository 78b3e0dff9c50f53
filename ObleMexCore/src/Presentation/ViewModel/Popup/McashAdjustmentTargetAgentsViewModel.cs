/*
 * Drives a popup where the user searches payment-adjustment target agents, checks some of them and
 * hands the checked list back to the view model that opened it. SetParameters can receive the
 * caller's current applicants. It stores their user ids and picks their partner, and OnLoaded runs
 * the first search with those ids so matching rows start checked. Every search goes through
 * GetAgentsAsync into FindTargetAgentsAsync, which clears the list, queries IPaymentService and
 * refills Agents. RefreshCount keeps IsAllChecked and CheckedCount in step with the collection,
 * and changes to CheckedCount or IsLoading ask for command availability to be re-evaluated. Apply
 * messages the checked items and removes the popup from navigation.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using CheckItem = ObleMex.Core.Presentation.Model.CheckItem<ObleMex.Core.Domain.Model.McashAdjustmentTargetAgent>;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class McashAdjustmentTargetAgentsViewModel : ManagerViewModelBase
    {
        private readonly IPaymentService _paymentService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// User ids passed in by the caller. They are read only by the first load in OnLoaded and
        /// then set to null, so later searches start with nothing checked.
        /// </summary>
        private List<long> _selectedIds;
        private PartnerInfo _selectedPartner;
        private AgentSearchOption _searchOption;
        private string _searchKeyword;
        private bool _isAllChecked;
        private int _checkedCount;
        private bool _isLoading;
        private ICommand _searchCommand;
        private ICommand _applyCommand;
        private ICommand _checkAllCommand;
        private ICommand _checkAgentCommand;

        /// <summary>
        /// 에이전트 목록
        /// </summary>
        public CheckItemCollection<McashAdjustmentTargetAgent> Agents { get; } = new();
        /// <summary>
        /// 검색유형 목록
        /// </summary>
        public List<AgentSearchOption> SearchOptions { get; } = Extensions.Cast<AgentSearchOption>().ToList();
        /// <summary>
        /// 멀티지점
        /// </summary>
        public IList<PartnerInfo> MultiPartners { get; }
        /// <summary>
        /// 멀티지점 사용 여부
        /// </summary>
        public bool IsUsedMultiPartnerMonitoring { get; }
        /// <summary>
        /// 선택 된 멀티지점
        /// </summary>
        public PartnerInfo SelectedPartner
        {
            get => _selectedPartner;
            set => SetProperty(ref _selectedPartner, value);
        }
        /// <summary>
        /// 검색 유형
        /// </summary>
        public AgentSearchOption SearchOption
        {
            get => _searchOption;
            set => SetProperty(ref _searchOption, value);
        }
        /// <summary>
        /// 검색 키워드
        /// </summary>
        public string SearchKeyword
        {
            get => _searchKeyword;
            set => SetProperty(ref _searchKeyword, value);
        }
        /// <summary>
        /// 전체 선택 상태 여부
        /// </summary>
        public bool IsAllChecked
        {
            get => _isAllChecked;
            set => SetProperty(ref _isAllChecked, value);
        }
        /// <summary>
        /// 선택 개수
        /// </summary>
        public int CheckedCount
        {
            get => _checkedCount;
            set
            {
                // SetProperty returns true only when the count really changes, so CommandHelper is
                // called only then; ApplyCommand's predicate reads this count, so Apply stays
                // disabled while it is 0.
                if (SetProperty(ref _checkedCount, value))
                {
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }
        /// <summary>
        /// 에이전트 목록 조회 로딩 여부
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                // Same pattern as CheckedCount: SearchCommand's predicate is !IsLoading, so a
                // search cannot be started again while one is running.
                if (SetProperty(ref _isLoading, value))
                {
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }
        /// <summary>
        /// 에이전트 검색 명령
        /// </summary>
        public ICommand SearchCommand => _searchCommand ??= new RelayCommand(async () =>
        {
            // The analytics event carrying the current search option name is sent before the query
            // starts, so it is recorded whether or not the search succeeds.
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.MCash_Adjustment, "대상기사검색", SearchOption.ToString()));
            await GetAgentsAsync();
        }, () => !IsLoading);
        /// <summary>
        /// 적용 명령
        /// </summary>
        public ICommand ApplyCommand => _applyCommand ??= new RelayCommand(Apply, () => CheckedCount > 0);
        /// <summary>
        /// 에이전트 전체 선택/해제 명령
        /// </summary>
        public ICommand CheckAllCommand => _checkAllCommand ??= new RelayCommand<bool>(@checked =>
        {
            // The bool parameter comes from the view; after the collection toggles every item,
            // RefreshCount copies the collection's all-checked flag and count back into the
            // bindable properties.
            Agents.CheckAllItems(@checked);
            RefreshCount();
        });
        /// <summary>
        /// 에이전트 선택/해제 명령
        /// </summary>
        public ICommand CheckAgentCommand => _checkAgentCommand ??= new RelayCommand(RefreshCount);

        /// <summary>
        /// DI 생성자
        /// </summary>
        /// <param name="paymentService"></param>
        /// <param name="userSettingsService"></param>
        /// <param name="navigationService"></param>
        public McashAdjustmentTargetAgentsViewModel(
            IPaymentService paymentService,
            IUserSettingsService userSettingsService,
            INavigationService navigationService)
        {
            _paymentService = paymentService;
            _userSettingsService = userSettingsService;
            _navigationService = navigationService;

            // Both values are read once at construction, so later changes in user settings are not
            // seen by an open popup.
            MultiPartners = _userSettingsService.MultiPartners;
            IsUsedMultiPartnerMonitoring = _userSettingsService.IsUsedMultiPartnerMonitoring;

            if (IsUsedMultiPartnerMonitoring)
            {
                // The first partner becomes the default selection; an empty MultiPartners list
                // with monitoring enabled would make this index throw.
                SelectedPartner = MultiPartners[0];
            }
        }
        /// <summary>
        /// 디자인 타임 생성자
        /// </summary>
        /// <exception cref="DesignTimeConstructorException"></exception>
        public McashAdjustmentTargetAgentsViewModel()
        {
            // Outside the designer this constructor always throws, so it can only be used to give
            // a design-time preview with 20 sample agents and five sample partners.
            if (IsInDesignMode)
            {
                for (int i = 0; i < 20; i++)
                {
                    McashAdjustmentTargetAgent item = new()
                    {
                        UserId = i,
                        UserName = $"test_rider{i:D3}",
                        AgentName = $"홍길동{i:D3}",
                        AgentNumber = $"a{i:D5}A",
                        JoinedAt = DateTime.Now.AddDays(-1 * i),
                        EmploymentStatus = EmploymentStatus.Employed,
                        Partner = new()
                        {
                            PartnerName = $"샘플지점{i:D3}"
                        }
                    };
                    // Sample rows are wrapped with the single-argument CheckItem constructor,
                    // unlike the three-argument form used for real search results.
                    Agents.Add(new(item));
                }

                IsUsedMultiPartnerMonitoring = true;
                MultiPartners = new List<PartnerInfo>
                {
                    new() { PartnerName = "테스트테스트테스트테스트가나다라마바사지점1" },
                    new() { PartnerName = "테스트지점2" },
                    new() { PartnerName = "테스트지점3" },
                    new() { PartnerName = "테스트지점4" },
                    new() { PartnerName = "테스트지점5" },
                };
                SelectedPartner = MultiPartners[0];

                // Sets the bound count and all-checked state from the sample rows, as a real load
                // would.
                RefreshCount();
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        /// <summary>
        /// 뷰와 뷰모델에 매개변수 전달
        /// </summary>
        /// <param name="parameters"></param>
        public override void SetParameters(params object[] parameters)
        {
            if (parameters is not null && parameters.Length != 0)
            {
                object first = parameters[0];
                // Only a non-empty McashApplicantCollection in the first slot is used; other
                // types, an empty collection, or no parameters leave the defaults in place.
                if (first is McashApplicantCollection { Count: > 0 } agents)
                {
                    _selectedIds = agents.UserIdList;

                    if (IsUsedMultiPartnerMonitoring)
                    {
                        // The partner is chosen from the first applicant only; if no partner has
                        // that id, SelectedPartner becomes null and the search then runs without a
                        // partner id.
                        SelectedPartner = MultiPartners.FirstOrDefault(p => p.PartnerId == agents[0].PartnerId);
                    }
                }
            }
        }
        /// <summary>
        /// 페이지 로드
        /// </summary>
        protected override async void OnLoaded()
        {
            // async void, so the view's load event does not wait for this; the stored ids are
            // cleared only after the first search finishes.
            await GetAgentsAsync(_selectedIds);
            _selectedIds = null;
        }
        /// <summary>
        /// 전체 선택, 선택 개수 갱신
        /// </summary>
        private void RefreshCount()
        {
            IsAllChecked = Agents.IsAllChecked;
            CheckedCount = Agents.CheckedItemCount;
        }
        /// <summary>
        /// 에이전트 목록 조회
        /// </summary>
        /// <param name="checkedIds">현재 체크 된 기사 목록(재조회 시 넘김)</param>
        /// <returns></returns>
        private async Task GetAgentsAsync(List<long> checkedIds = null)
        {
            // Blank or whitespace-only input becomes null, so no filter is sent. Otherwise the
            // text is trimmed, e.g. "  a001 " becomes "a001".
            string keyword = string.IsNullOrWhiteSpace(SearchKeyword) ? null : SearchKeyword.Trim();
            string username = null;
            string agentName = null;
            string agentNumber = null;
            string agentPhone = null;

            // At most one of the four filters receives the keyword, chosen by SearchOption; a
            // value not matched by any case leaves all four null.
            switch (SearchOption)
            {
                case AgentSearchOption.Id:
                    username = keyword;
                    break;
                case AgentSearchOption.AgentActivtyName:
                    agentName = keyword;
                    break;
                case AgentSearchOption.AgentNumber:
                    agentNumber = keyword;
                    break;
                case AgentSearchOption.PhoneNumber:
                    agentPhone = keyword;
                    break;
            }

            // With no selected partner the id passed is null.
            await FindTargetAgentsAsync(SelectedPartner?.PartnerId, username, agentName, agentNumber, agentPhone, checkedIds);
        }
        /// <summary>
        /// 에이전트 목록 조회(with 초기화)
        /// </summary>
        /// <param name="multiPartnerId"></param>
        /// <param name="username"></param>
        /// <param name="agentName"></param>
        /// <param name="agentNumber"></param>
        /// <param name="agentPhone"></param>
        /// <param name="checkedIds">현재 체크 된 기사 목록(재조회 시 넘김)</param>
        /// <returns></returns>
        private async Task FindTargetAgentsAsync(
            long? multiPartnerId,
            string username,
            string agentName,
            string agentNumber,
            string agentPhone,
            List<long> checkedIds)
        {
            // Loading is set before the list is cleared, so the search button is disabled and old
            // rows disappear while the query is awaited.
            IsLoading = true;
            Reset();

            var response = await _paymentService.FindTargetAgentsAsync(
                    multiPartnerId,
                    username,
                    agentName,
                    agentNumber,
                    agentPhone);
            // On a failed response nothing is added, so the list stays empty after the earlier
            // Reset, with counts at zero.
            if (response.IsSuccess)
            {
                foreach (var item in response.Data)
                {
                    // A row starts checked only if its UserId is among the passed ids, e.g. ids
                    // {3, 7} check only the rows for users 3 and 7; with null ids every row starts
                    // unchecked.
                    bool check = checkedIds?.Contains(item.UserId) ?? false;
                    Agents.Add(new(item, true, check));
                }
            }

            // Counts are refreshed before loading ends, so Apply's availability already reflects
            // the preselected rows when the search button re-enables.
            RefreshCount();
            IsLoading = false;
        }
        /// <summary>
        /// 선택된 에이전트 목록 전달 후 팝업 닫기
        /// </summary>
        private void Apply()
        {
            // The checked items are copied into a new list and sent with the opener's type name as
            // the message token, so only recipients registered under that token receive them; the
            // popup is removed right after.
            WeakReferenceMessenger.Default.Send(Agents.CheckedItems.ToList(), CallViewModelType.Name);
            _navigationService.Remove(this);
        }
        /// <summary>
        /// 선택된 기사 목록과 개수 초기화
        /// </summary>
        private void Reset()
        {
            // Clearing the collection alone would leave CheckedCount and IsAllChecked stale, so
            // the counts are recomputed immediately.
            Agents.Clear();
            RefreshCount();
        }
    }
}
