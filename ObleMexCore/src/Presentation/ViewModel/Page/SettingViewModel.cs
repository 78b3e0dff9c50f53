/*
 * Holds the settings page's four sub-view models and refreshes only the one behind the selected
 * tab. A refresh runs when the tab index changes, and also when a ViewModelMessage of type Refresh
 * arrives on the default WeakReferenceMessenger with this class name as token. The manager type is
 * copied from the signed-in user at construction.
 */
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.ViewModel.Page.SubPage;

namespace ObleMex.Core.Presentation.ViewModel.Page
{
    /// <summary>
    ///     설정 페이지
    /// </summary>
    public class SettingViewModel : ManagerViewModelBase
    {
        private ManagerType? _managerType;
        private int _selectedItemIndex;
        private SettingAnnouncementViewModel _announcement;
        private SettingInformationViewModel _information;
        private SettingPreferencesViewModel _preferences;
        private SettingPrivacyTermsViewModel _privacyTerms;

        /// <summary>
        /// Exposed for binding; nothing in this class reads it.
        /// </summary>
        public ManagerType? ManagerType
        {
            get => _managerType;
            set => SetProperty(ref _managerType, value);
        }

        public int SelectedItemIndex
        {
            get => _selectedItemIndex;
            set
            {
                // Only an actual change triggers OnRefresh, so reselecting the current tab
                // refreshes nothing.
                if (SetProperty(ref _selectedItemIndex, value))
                {
                    OnRefresh();
                }
            }
        }

        public SettingAnnouncementViewModel Announcement
        {
            get => _announcement;
            set => SetProperty(ref _announcement, value);
        }

        public SettingInformationViewModel Information
        {
            get => _information;
            set => SetProperty(ref _information, value);
        }

        public SettingPreferencesViewModel Preferences
        {
            get => _preferences;
            set => SetProperty(ref _preferences, value);
        }

        public SettingPrivacyTermsViewModel PrivacyTerms
        {
            get => _privacyTerms;
            set => SetProperty(ref _privacyTerms, value);
        }

        public SettingViewModel(IUserSettingsService userSettingsService,
            SettingAnnouncementViewModel settingAnnouncementViewModel,
            SettingInformationViewModel settingInformationViewModel,
            SettingPreferencesViewModel settingPreferencesViewModel,
            SettingPrivacyTermsViewModel settingPrivacyTermsViewModel)
        {
            ManagerType = userSettingsService.User.ManagerType;
            Announcement = settingAnnouncementViewModel;
            Information = settingInformationViewModel;
            Preferences = settingPreferencesViewModel;
            PrivacyTerms = settingPrivacyTermsViewModel;
            // The handler calls OnRefresh, which dereferences the sub-view models by tab index, so
            // it is registered after all four are assigned.
            WeakReferenceMessenger.Default.Register<ViewModelMessage, string>(this, nameof(SettingViewModel),
                (r, m) =>
                {
                    if (m.Type == ViewModelMessageType.Refresh)
                    {
                        OnRefresh();
                    }
                });
        }

        /// <summary>
        ///     빈 생성자. 디자이너에서만 사용.
        /// </summary>
        public SettingViewModel()
        {
            // Throws DesignTimeConstructorException outside the designer. In design mode, setting
            // SelectedItemIndex to its default of 0 reports no change, so OnRefresh is not called
            // on the new sub-views.
            if (IsInDesignMode)
            {
                ManagerType = global::ObleMex.Core.Domain.Enums.ManagerType.PARTNER;
                Announcement = new SettingAnnouncementViewModel();
                Information = new SettingInformationViewModel();
                Preferences = new SettingPreferencesViewModel();
                PrivacyTerms = new SettingPrivacyTermsViewModel();
                SelectedItemIndex = 0;
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        public override void OnRefresh()
        {
            // Indexes 0, 1 and 3 map to Announcement, Information and PrivacyTerms, and -1 or any
            // value above 3 refreshes nothing. For example, a Refresh message while tab 3 is
            // selected refreshes only PrivacyTerms.
            switch (SelectedItemIndex)
            {
                case 0:
                    Announcement.OnRefresh();
                    break;
                case 1:
                    Information.OnRefresh();
                    break;
                case 2:
                    //항목 2번 회원 설정은 OnRefresh가 불필요하다.
                    break;
                case 3:
                    PrivacyTerms.OnRefresh();
                    break;
            }
        }
    }
}
