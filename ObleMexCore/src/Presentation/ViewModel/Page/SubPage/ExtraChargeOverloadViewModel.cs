/*
 * Backs a page that lists overload requests, filtered by a date range, a set of statuses and an
 * optional store-name or agent-name keyword, and lets the user approve a request or open its
 * reject and detail pages. The search command validates the inputs and reloads from the first
 * page, while the scroll-to-end command appends the next page. Both share the paging fields, which
 * VerifyPage adjusts and MakeFilter reads. After an approval, or when another part of the app
 * sends a RefreshMessage, either one row is refetched in place or the whole list is reloaded.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ObleMex.Core.Application;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using Extensions = ObleMex.Core.Application.Util.Extensions;

namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    public class ExtraChargeOverloadViewModel : ManagerViewModelBase
    {
        /// <summary>
        /// Keyword-option choices; the selected option decides whether MakeFilter sends the keyword
        /// as StoreName or as AgentName.
        /// </summary>
        public List<OverloadSearchOption> SearchKeywordOptions { get; } = Extensions.Cast<OverloadSearchOption>().ToList();
        public ObservableCollection<OverloadRequestStatus> SearchStatuses { get; } = new ObservableCollection<OverloadRequestStatus>(Extensions.Cast<OverloadRequestStatus>());
        public ObservableCollection<OverloadRequest> OverloadRequests { get; } = new ObservableCollection<OverloadRequest>();

        private readonly IOverloadService _overloadService;
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;
        private readonly IApiErrorService _apiErrorService;

        /// <summary>
        /// Passed as the period limit to VerifySearchDate; when that check fails the search stops
        /// before any request is sent.
        /// </summary>
        private const int DefaultSearchPeriod = 92;
        /// <summary>
        /// A store-name keyword must have at least this many characters after trimming, so " a "
        /// (one character) is refused with an alert.
        /// </summary>
        private const int MinSearchLengthForStoreName = 2;
        /// <summary>
        /// Paging state shared by GetOverloadRequestsAsync (through VerifyPage by ref), MakeFilter
        /// (Page) and each successful response (page count and total).
        /// </summary>
        private int _pageCount = 0;
        private int _pageIndex = 0;
        private int _totalItemCount = 0;
        private DateTime _startDate;
        private DateTime _endDate;
        private OverloadSearchOption _selectedSearchKeywordOption;
        private string _searchKeyword;
        private IList _selectedSearchStatuses;
        private ICommand _searchOverloadRequestsCommand;
        private ICommand _approveRequestCommand;
        private ICommand _rejectRequestCommand;
        private ICommand _navigateToRequestDetailCommand;
        private ICommand _scrollToEndCommand;

        public DateTime StartDate { get { return _startDate; } set { SetProperty(ref _startDate, value); } }
        public DateTime EndDate { get { return _endDate; } set { SetProperty(ref _endDate, value); } }
        public OverloadSearchOption SelectedSearchKeywordOption { get { return _selectedSearchKeywordOption; } set { SetProperty(ref _selectedSearchKeywordOption, value); } }
        public string SearchKeyword { get { return _searchKeyword; } set { SetProperty(ref _searchKeyword, value); } }
        public IList SelectedSearchStatuses { get { return _selectedSearchStatuses; } set { SetProperty(ref _selectedSearchStatuses, value); } }
        #region Command
        /// <summary>
        /// Runs the date and keyword checks, then reloads from the first page.
        /// </summary>
        public ICommand SearchOverloadRequestsCommand => _searchOverloadRequestsCommand ?? (_searchOverloadRequestsCommand = new RelayCommand(GetOverloadRequests));
        public ICommand ApproveRequestCommand => _approveRequestCommand ?? (_approveRequestCommand = new RelayCommand<OverloadRequest>(ApproveRequestAsync));
        public ICommand RejectRequestCommand => _rejectRequestCommand ?? (_rejectRequestCommand = new RelayCommand<OverloadRequest>(RejectRequest));
        public ICommand NavigateToRequestDetailCommand => _navigateToRequestDetailCommand ?? (_navigateToRequestDetailCommand = new RelayCommand<OverloadRequest>(NavigateToRequestDetail));
        /// <summary>
        /// Skips the search checks and calls with clear false, so the next page is appended to the
        /// rows already shown.
        /// </summary>
        public ICommand ScrollToEndCommand => _scrollToEndCommand ?? (_scrollToEndCommand = new RelayCommand(async () => await GetOverloadRequestsAsync(false)));
        #endregion

        public ExtraChargeOverloadViewModel(IOverloadService overloadService, INavigationService navigationService, IAlertService alertService, IApiErrorService apiErrorService) : this()
        {
            _overloadService = overloadService;
            _navigationService = navigationService;
            _alertService = alertService;
            _apiErrorService = apiErrorService;
            // Starts with every status selected, so the first search covers all statuses; a copy,
            // since the combo removes unticked items from the selection, not from its list.
            SelectedSearchStatuses = new ObservableCollection<OverloadRequestStatus>(SearchStatuses);

            // The token is the class name, so only RefreshMessages sent with that token reach
            // here. A message carrying an Id refetches that single row; one without an Id reloads
            // the whole list through OnRefresh, checks included.
            WeakReferenceMessenger.Default.Register<RefreshMessage, string>(this, nameof(ExtraChargeOverloadViewModel), (r, m) =>
            {
                if (m.Id is not null)
                    RefreshRequestAsync(m.Id.Value);
                else
                    OnRefresh();
            });
        }

        /// <summary>
        /// Also run first by the service constructor through this(), so both dates start at today;
        /// in design mode it fills ten sample rows with cycling statuses.
        /// </summary>
        public ExtraChargeOverloadViewModel()
        {
            StartDate = ServerDateTime.Today;
            EndDate = ServerDateTime.Today;

            if (IsInDesignMode)
            {
                for (int i = 0; i < 10; i++)
                {
                    OverloadRequests.Add(new OverloadRequest
                    {
                        Id = i,
                        OrderId = 1000 + i,
                        OrderNumber = $"20201013160213#{1000 + i}",
                        StoreName = $"Store {i}",
                        AgentPhone = $"0101234567{i}",
                        AgentName = $"Agent {i}",
                        OverloadFee = 1000 + i * 100,
                        Status = (OverloadRequestStatus)(i % 4),
                        CreatedAt = DateTime.Now.AddDays(-i),
                        DecisionReason = $"Reason {i}",
                    });
                }
            }
        }

        public override void OnRefresh()
        {
            GetOverloadRequests();
        }

        private void GetOverloadRequests()
        {
            // A failed check returns before the list is cleared, so the current rows stay on
            // screen.
            if (!MethodHelper.VerifySearchDate(StartDate, EndDate, DefaultSearchPeriod)) return;
            if (!VerifySearchKeyword()) return;

            // Not awaited; loading and any error message are handled inside the async method.
            GetOverloadRequestsAsync(true);
        }

        private bool VerifySearchKeyword()
        {
            // Only the store-name option has a minimum length; an empty or blank keyword passes
            // and simply drops the keyword from the filter.
            if (SelectedSearchKeywordOption == OverloadSearchOption.StoreName
                && !string.IsNullOrWhiteSpace(SearchKeyword) && SearchKeyword.Trim().Length < MinSearchLengthForStoreName)
            {
                _alertService.ShowMessage(string.Format(Properties.Resources.min_search_length_for_storename, MinSearchLengthForStoreName), Properties.Resources.notice, MessageBoxImage.None);
                return false;
            }
            return true;
        }

        private async Task GetOverloadRequestsAsync(bool clear = false)
        {
            // VerifyPage may move _pageIndex and _pageCount and can stop the load, for example
            // when no further page exists; clear true marks a fresh search.
            if (!MethodHelper.VerifyPage(ref _pageCount, ref _pageIndex, _totalItemCount, clear)) return;
            Loading(true);

            if (clear)
            {
                // Cleared only after the paging check passes, so a stopped load leaves the list
                // untouched.
                OverloadRequests.Clear();
            }

            var res = await _overloadService.FindOverloadRequestListAsync(MakeFilter());
            if (res.IsSuccess)
            {
                _pageCount = res.Data.TotalPages;
                _totalItemCount = res.Data.TotalItems;
                // Items are added one by one, so the bound view sees each new row as it arrives.
                res.Data.Items.ForEach(requests => OverloadRequests.Add(requests));
            }
            else
            {
                _apiErrorService.ShowMessage(res.Error);
            }

            // Reached on both success and failure, ending the loading state begun above.
            Loading(false);
        }

        /// <summary>
        /// async void because the RelayCommand takes a void action. The user must confirm first;
        /// afterwards the row is refetched unless the agent had already cancelled the request.
        /// </summary>
        private async void ApproveRequestAsync(OverloadRequest request)
        {
            if (!_alertService.ShowQuestion(Properties.Resources.overload_approve_confirm_guide)) return;

            Loading(true);
            var res = await _overloadService.ApproveOverloadRequestAsync(request.Id);
            Loading(false);
            if (res.IsSuccess)
            {
                _alertService.ShowMessage(Properties.Resources.overload_approved_guide);
            }
            else if (res.Error is not null)
            {
                _apiErrorService.ShowMessage(res.Error);
                // That error means the list is stale, so the whole list is reloaded from the first
                // page and the row refresh is skipped.
                if (res.Error.ErrorCode == ErrorCode.OVERLOAD_CANCELED_BY_AGENT)
                {
                    await GetOverloadRequestsAsync(true);
                    return;
                }
            }

            // Reached on success, on any other error, and on failure with no error object, so the
            // row always shows the server's current state.
            await RefreshRequestAsync(request.Id);
        }

        private void RejectRequest(OverloadRequest request)
        {
            // Rejecting is done on a separate page that receives only the request id.
            _navigationService.NavigateTo(ViewModelType.OverloadRejectReasonInput, parameters: request.Id);
        }

        /// <summary>
        /// Used after an approval and for RefreshMessages that carry an Id; unlike a full search it
        /// keeps the position and the other rows.
        /// </summary>
        private async Task RefreshRequestAsync(long requestId)
        {
            Loading(true);
            var res = await _overloadService.GetOverloadRequestAsync(requestId);
            Loading(false);
            if (res.IsSuccess)
            {
                ReplaceRequest(res.Data);
            }
            else
            {
                _apiErrorService.ShowMessage(res.Error);
            }
        }

        private void ReplaceRequest(OverloadRequest request)
        {
            // If no row has the id, FirstOrDefault gives null, IndexOf(null) returns -1 and
            // nothing changes; a request outside the loaded pages is not added.
            var org = OverloadRequests.FirstOrDefault(o => o.Id == request.Id);
            var idx = OverloadRequests.IndexOf(org);
            if (idx == -1) return;
            // The row is replaced by index, which the ObservableCollection reports as a replace at
            // the same position, so the list keeps its order.
            OverloadRequests[idx] = request;
        }

        private void NavigateToRequestDetail(OverloadRequest request)
        {
            _navigationService.NavigateTo(ViewModelType.OverloadRequestDetail, parameters: request.Id);
        }

        private OverloadRequestFilter MakeFilter()
        {
            // Whitespace-only keywords become null, so neither name field filters the search.
            var keyword = string.IsNullOrWhiteSpace(SearchKeyword) ? null : SearchKeyword.Trim();
            return new OverloadRequestFilter
            {
                StartDate = StartDate,
                EndDate = EndDate.LastMillisecondsOfDay(),
                Statuses = SelectedSearchStatuses.Cast<OverloadRequestStatus>().ToList(),
                StoreName = SelectedSearchKeywordOption == OverloadSearchOption.StoreName ? keyword : null,
                AgentName = SelectedSearchKeywordOption == OverloadSearchOption.AgentActivtyName ? keyword : null,
                Page = _pageIndex,
                Size = DefaultPageSize
            };
        }
    }
}
