/*
 * Loads announcements one page at a time (MaxCount per page) from the partner service and keeps
 * the selected item and the page commands in step with each load. UpdateAnnouncementList is the
 * only place that changes the paging flags, the total page count and the list, and every page
 * command, refresh and delete ends in it. Assigning a new list selects its first row, and
 * selecting an item sends an analytics event and, if the item is unread, marks it read on the
 * server. A delete asks for confirmation first, then reloads, stepping back a page when the page
 * would otherwise be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    public class SettingAnnouncementViewModel : ManagerViewModelBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SettingAnnouncementViewModel));

        /// <summary>
        /// Page size sent with every query, and the number of sample rows the design-time data
        /// builds.
        /// </summary>
        private const int MaxCount = 13;
        private readonly IPartnerService _partnerService;
        private readonly INavigationService _navigationService;
        private readonly IAlertService _alertService;

        /// <summary>
        /// Paging state from the latest successful load; the two flags back the CanExecute of the
        /// page commands.
        /// </summary>
        private int _totalPageCount;
        private int _pageIndex;
        private bool _canPreviousPage;
        private bool _canNextPage;

        private List<Announcement> _announcementList;
        public List<Announcement> AnnouncementList
        {
            get => _announcementList;
            set
            {
                if (SetProperty(ref _announcementList, value))
                {
                    // A null or empty list clears SelectedAnnouncement, so the selection does
                    // not point at an item that is no longer listed.
                    if (value?.Count > 0)
                    {
                        // Going through the SelectedAnnouncement setter means loading a page whose
                        // first item is unread also marks that item read.
                        SelectedAnnouncement = value[0];
                    }
                    else
                    {
                        SelectedAnnouncement = null;
                    }
                }
            }
        }

        private Announcement _selectedAnnouncement;
        public Announcement SelectedAnnouncement
        {
            get => _selectedAnnouncement;
            set
            {
                if (SetProperty(ref _selectedAnnouncement, value))
                {
                    // Clearing the selection sends no analytics event and makes no read call.
                    if (value == null) return;

                    WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Notice_Selected));

                    // Any value other than true starts the read call.
                    if (value.Read != true)
                    {
                        // ReadAnnouncement reads SelectedAnnouncement, which SetProperty has
                        // already stored.
                        ReadAnnouncement();
                    }
                }
            }
        }

        private ICommand _previousPageCommand;
        /// <summary>
        /// Created once on first use; CanExecute reads the flag from the last successful load, and
        /// CommandHelper.NotifyCanExecuteChanged makes the view ask again.
        /// </summary>
        public ICommand PreviousPageCommand => _previousPageCommand ?? (_previousPageCommand = new RelayCommand(GetPreviousPage, () => _canPreviousPage));

        private ICommand _nextPageCommand;
        public ICommand NextPageCommand => _nextPageCommand ?? (_nextPageCommand = new RelayCommand(GetNextPage, () => _canNextPage));

        private ICommand _newAnnouncementCommand;
        public ICommand NewAnnouncementCommand => _newAnnouncementCommand ?? (_newAnnouncementCommand = new RelayCommand(NavigateNewAnnouncement));

        private ICommand _deleteAnnouncementCommand;
        public ICommand DeleteAnnouncementCommand => _deleteAnnouncementCommand ?? (_deleteAnnouncementCommand = new RelayCommand(DeleteAnnouncement));

        public SettingAnnouncementViewModel(IPartnerService partnerService, INavigationService navigationService, IAlertService alertService)
        {
            _partnerService = partnerService;
            _navigationService = navigationService;
            _alertService = alertService;
        }

        /// <summary>
        /// Designer constructor: design mode gets sample data, and any other use throws.
        /// </summary>
        public SettingAnnouncementViewModel()
        {
            if (IsInDesignMode)
            {
                CreateDesignData();
                return;
            }

            throw new ArgumentException();
        }

        public override void OnRefresh()
        {
            // A refresh always starts again from the first page, index 0.
            _pageIndex = 0;

            UpdateAnnouncementList();
        }

        private void GetPreviousPage()
        {
            // At index 0 the index stays put, but the page is still reloaded.
            if (_pageIndex > 0)
            {
                _pageIndex--;
            }

            UpdateAnnouncementList();
        }

        private void GetNextPage()
        {
            // The increment is bounded by the TotalPages from the last load; the page is reloaded
            // either way.
            if (_pageIndex < _totalPageCount)
            {
                _pageIndex++;
            }

            UpdateAnnouncementList();
        }

        /// <summary>
        /// If the call fails, the list, the paging flags and the selection keep their previous
        /// values and no message is shown.
        /// </summary>
        private async void UpdateAnnouncementList()
        {
            Loading(true);

            var result = await _partnerService.FindAnnouncementsAsync(_pageIndex, MaxCount);

            if (result.IsSuccess)
            {
                // Comparing with true means a missing value disables the matching command.
                _canPreviousPage = result.Data.HasPrevious == true;
                _canNextPage = result.Data.HasNext == true;
                _totalPageCount = result.Data.TotalPages;

                // Raises CanExecuteChanged so the buttons pick up the new flags.
                CommandHelper.NotifyCanExecuteChanged(this);

                // A null Items gives a null list, which clears the selection through the setter.
                AnnouncementList = result.Data.Items?.ToList();
            }

            Loading(false);
        }

        private async void ReadAnnouncement()
        {
            // Read is set locally only after the server accepts the mark.
            var result = await _partnerService.MarkAnnouncementReadAsync(SelectedAnnouncement.Id);

            if (result.IsSuccess)
            {
                SelectedAnnouncement.Read = true;
            }
        }

        private void NavigateNewAnnouncement()
        {
            _navigationService.NavigateTo(ViewModelType.Announcement);
        }

        private async void DeleteAnnouncement()
        {
            if (SelectedAnnouncement == null) return;

            // Declining the question leaves the list and the page unchanged.
            if (!_alertService.ShowQuestion(Resources.alert_delete_annoucement, Resources.delete_annoucement)) return;

            Loading(true);

            var result = await _partnerService.RemoveAnnouncementAsync(SelectedAnnouncement.Id);

            // Loading is turned off before the reload, which turns it on again itself.
            Loading(false);

            if (result.IsSuccess)
            {
                // Deleting the only row on a page after the first steps back a page, e.g. removing
                // the single item on index 2 reloads index 1 instead of an empty page.
                if (_pageIndex > 0 && AnnouncementList.Count == 1)
                {
                    _pageIndex--;
                }

                UpdateAnnouncementList();
            }
        }

        /// <summary>
        /// Builds MaxCount sample rows with Read true on even indexes; row 0 is read, so selecting
        /// it at the end makes no service call.
        /// </summary>
        private void CreateDesignData()
        {
            AnnouncementList = new List<Announcement>();

            for (int i = 0; i < MaxCount; i++)
            {
                AnnouncementList.Add(new Announcement()
                {
                    Title = "일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십일이삼사오육칠팡구십",
                    Message = 
                    "안녕하세요, 예시상점입니다.\r\n" +
                    "2017년 12월 4일(월)부터 예시상점의 지원용품(조끼 / 가방 / 배달통 등)을 예시몰을 통해 할인된 가격으로 편리하게 언제든지 구매하실 수 있어 관련 공지 드립니다\r\n" +
                    "\r\n" +
                    "1.예시몰(http://www.shop.example)을 통해 직접 구매 가능합니다.\r\n" +
                    "\r\n" +
                    "많은 이용 부탁드립니다.\r\n" +
                    "[http://www.shop.example]\r\n" +
                    "$http://www.shop.example/#$\r\n" +
                    "\r\n" +
                    "감사합니다.",
                    CreatedAt = DateTime.Now, Read = i % 2 == 0,
                    PartnersOnly = true
                });
            }

            SelectedAnnouncement = AnnouncementList[0];
        }
    }
}
