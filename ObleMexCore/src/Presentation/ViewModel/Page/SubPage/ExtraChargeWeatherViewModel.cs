/*
 * Shows the current partner's weather extra-charge setting (Allowed) and a paged history of
 * charges for a date range. Allowed is loaded on refresh and loaded again whenever the
 * notification service raises its policy-change event. The history is loaded by the search
 * command, which first checks and corrects the dates. The scroll-to-end command appends further
 * pages, and both share the page fields and the WeatherExtraCharges collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Service.Interface;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    public class ExtraChargeWeatherViewModel : ManagerViewModelBase
    {
        private readonly IPartnerService _partnerService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly INotificationService _notificationService;
        private readonly IApiErrorService _apiErrorService;

        /// <summary>
        /// Maximum span in days given to the period check; the correction in ValidateSearchDate
        /// adds the same 92 days to StartDate.
        /// </summary>
        private const int DefaultSearchPeriod = 92;

        /// <summary>
        /// Paging state shared by a new search and by scroll-to-end loading; it is passed by
        /// reference to MethodHelper.VerifyPage and overwritten with the totals from each
        /// successful response.
        /// </summary>
        private int _pageCount;
        private int _pageIndex;
        private int _totalItemCount;
        
        /// <summary>
        /// Null until the policy has been fetched, and set back to null when a successful response
        /// carries no data.
        /// </summary>
        private bool? _allowed;
        private DateTime? _startDate;
        private DateTime? _endDate;

        public bool? Allowed
        {
            get => _allowed;
            set => SetProperty(ref _allowed, value);
        }

        public DateTime? StartDate
        {
            get => _startDate;
            set => SetProperty(ref _startDate, value);
        }

        public DateTime? EndDate
        {
            get => _endDate;
            set => SetProperty(ref _endDate, value);
        }
        
        private ICommand? _searchWeatherExtraChargeListCommand;
        public ICommand SearchWeatherExtraChargeListCommand => _searchWeatherExtraChargeListCommand ?? (_searchWeatherExtraChargeListCommand = new RelayCommand(SearchWeatherExtraChargeList));

        private ICommand? _scrollToEndCommand;
        public ICommand ScrollToEndCommand => _scrollToEndCommand ?? (_scrollToEndCommand =
            new RelayCommand(() => SearchWeatherExtraChargeList(false)));

        public ObservableCollection<WeatherExtraCharge> WeatherExtraCharges { get; } = new();

        public ExtraChargeWeatherViewModel(IPartnerService partnerService, IUserSettingsService userSettingsService,
            INotificationService notificationService, IApiErrorService apiErrorService)
        {
            _partnerService = partnerService;
            _userSettingsService = userSettingsService;
            _notificationService = notificationService;
            _apiErrorService = apiErrorService;

            // Both bounds start on the server's current day, so the first search covers a single
            // day.
            StartDate = ServerDateTime.Today;
            EndDate = ServerDateTime.Today;

            // Keeps Allowed current when the policy changes elsewhere; the handler queries the
            // service again rather than reading a value from the event.
            _notificationService.WeatherExtraChargePolicyChanged += OnWeatherExtraChargePolicyChanged;
        }

        public ExtraChargeWeatherViewModel()
        {
            // Designer-only sample rows; at runtime this constructor throws, so the constructor
            // with services must be used.
            if (IsInDesignMode)
            {
                Allowed = false;

                StartDate = DateTime.Now;
                EndDate = DateTime.Now;

                for (var i = 0; i < 10; i++)
                {
                    WeatherExtraCharges.Add(new WeatherExtraCharge
                    {
                        Id = i,
                        EnabledAt = DateTime.Today.AddDays(-2),
                        EnabledBy = new User
                        {
                            Name = "홍길동"
                        },
                        DisabledAt = DateTime.Now,
                        DisabledBy = new User
                        {
                            Name = "김철수"
                        }
                    });
                }
            }
            else throw new DesignTimeConstructorException();
        }
        
        public override void OnRefresh()
        {
            // The returned task is not awaited, so OnRefresh returns before Allowed is set.
            GetWeatherExtraChargePolicyAsync();
        }

        private async Task GetWeatherExtraChargePolicyAsync()
        {
            var partnerId = _userSettingsService.User?.CurrentPartner?.Id;
            // Without a user or a selected partner nothing is requested, and Allowed keeps its
            // previous value, as it also does when the response fails.
            if (partnerId == null) return;

            var response = await _partnerService.GetWeatherExtraChargePolicyAsync(partnerId);
            if (response.IsSuccess)
            {
                Allowed = response.Data?.Allowed;
            }
        }
        
        /// <summary>
        /// Returns true only when both checks pass; otherwise it corrects the dates in place and
        /// returns false, so the user sees the adjusted range and must search again. Example: if
        /// the period check rejects the range, a StartDate on day 0 gets an EndDate on day 92.
        /// </summary>
        private bool ValidateSearchDate()
        {
            if (!StartDate.VerifySearchDatePeriod(EndDate, DefaultSearchPeriod))
            {
                EndDate = StartDate!.Value.AddDays(92);
                return false;
            }

            // If StartDate is after EndDate, StartDate is moved back to EndDate; in any other
            // failing case EndDate is set to StartDate, so both bounds end up equal.
            if (!StartDate.VerifySearchDateStartDateGtEndDate(EndDate))
            {
                if (_startDate > _endDate)
                {
                    StartDate = EndDate;
                }
                else
                {
                    EndDate = StartDate;
                }
                return false;
            }
            
            return true;
        }
        
        private void SearchWeatherExtraChargeList()
        {
            var verified = ValidateSearchDate();
            if (verified == false) return;
            // A search from the command always starts from a cleared list; scroll-to-end skips the
            // date check and calls the overload with false.
            SearchWeatherExtraChargeList(true);
        }

        /// <summary>
        /// VerifyPage receives clear and the paging fields by reference and can stop the call
        /// before Loading is shown; the page index it leaves is the one requested.
        /// </summary>
        private async void SearchWeatherExtraChargeList(bool clear)
        {
            if (MethodHelper.VerifyPage(ref _pageCount, ref _pageIndex, _totalItemCount, clear, 0) == false) return;
            Loading(true);
            
            // The list is emptied before the request, so it stays empty while a new search is
            // loading.
            if (clear) WeatherExtraCharges.Clear();

            // The end bound is passed through LastMillisecondsOfDay, while the start date is sent
            // as is.
            var response = await _partnerService.FindWeatherExtraChargeHistoryAsync(
                StartDate, EndDate!.Value.LastMillisecondsOfDay(),
                _userSettingsService.User.CurrentPartner.Id,
                _pageIndex,
                DefaultPageSize);
            
            if (response.IsSuccess)
            {
                _pageCount = response.Data.TotalPages;
                _totalItemCount = response.Data.TotalItems;
                response.Data.Items.ForEach(charge => { WeatherExtraCharges.Add(charge); });
            }
            else
            {
                // A failure is shown through the API error service and leaves the paging fields
                // and the loaded items as they were.
                _apiErrorService.ShowMessage(response.Error);
            }

            Loading(false);
        }

        /// <summary>
        /// Wraps the awaited policy fetch so it fits the void-returning event signature.
        /// </summary>
        private async void OnWeatherExtraChargePolicyChanged() => await GetWeatherExtraChargePolicyAsync();
    }
}
