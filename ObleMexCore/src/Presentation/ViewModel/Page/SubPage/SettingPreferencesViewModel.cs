/*
 * Edits the user's notification and map preferences and writes each change back at once. When a
 * setter's value really changes, Update rebuilds a Preferences object and an analytics event
 * records the new value. Admins control only the pin address type: their popup and sound values
 * are not loaded, and the stored ones are kept on every write.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Windows.Input;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.ViewModel.Message;

namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    public class SettingPreferencesViewModel : ManagerViewModelBase
    {
        #region Properties

        private readonly IUserSettingsService _userSettingsService;

        #region 팝업
        private bool _isUsePopup;

        public bool IsUsePopup
        {
            get => _isUsePopup;
            set
            {
                if (SetProperty(ref _isUsePopup, value))
                {
                    Update();
                    SendGAEvent(AnalyticsEvent.Setting_UsePopupToggled, value.ToString());
                }
            }
        }

        #endregion
        #region 소리
        private bool _isUseSound;
        public bool IsUseSound
        {
            get => _isUseSound;
            set
            {
                // Turning sound on at level 0 sets level 3, and turning it off sets level 0. The
                // SoundLevel setter runs its own Update and event first, so one toggle writes
                // preferences twice and sends two events. For example, switching on from 0 sends
                // SoundLevelChanged "3" and then UseSoundToggled "True".
                if (SetProperty(ref _isUseSound, value))
                {
                    if (value && SoundLevel == 0)
                        SoundLevel = 3;
                    else if (!value)
                        SoundLevel = 0;
                    Update();
                    SendGAEvent(AnalyticsEvent.Setting_UseSoundToggled, value.ToString());
                }
            }
        }

        private int _soundLevel;
        public int SoundLevel
        {
            get => _soundLevel;
            set
            {
                if (SetProperty(ref _soundLevel, value))
                {
                    Update();
                    SendGAEvent(AnalyticsEvent.Setting_SoundLevelChanged, value.ToString());
                }
            }
        }
        #endregion

        #region 핀 표시 주소
        private AddressType _pinAddressType;
        public AddressType PinAddressType
        {
            get => _pinAddressType;
            set
            {
                if (SetProperty(ref _pinAddressType, value))
                {
                    Update();
                    SendGAEvent(AnalyticsEvent.Setting_PinAddressTypeChanged, value.ToString());
                }
            }
        }
        #endregion

        #region Command

        private ICommand _volumnUpCommand;
        /// <summary>
        /// Up stops at 5 and down never goes below 1, so only switching sound off reaches level 0.
        /// </summary>
        public ICommand VolumnUpCommand => _volumnUpCommand ??= new RelayCommand(() => { if (SoundLevel < 5) SoundLevel++; });

        private ICommand _volumnDownCommand;
        public ICommand VolumnDownCommand => _volumnDownCommand ??= new RelayCommand(() => { if (SoundLevel > 1) SoundLevel--; });

        #endregion


        #endregion

        public SettingPreferencesViewModel(IUserSettingsService userSettingsService)
        {
            _userSettingsService = userSettingsService;

            // Backing fields are set directly so that loading does not trigger Update or
            // analytics. For admins, popup and sound stay at false and 0.
            if (_userSettingsService.User.ManagerType is not ManagerType.ADMIN)
            {
                _isUsePopup = userSettingsService.Preferences.IsUsePopup;
                _isUseSound = userSettingsService.Preferences.IsUseSound;
                _soundLevel = userSettingsService.Preferences.SoundLevel;
            }
            _pinAddressType = userSettingsService.Preferences.PinAddressType;
        }

        /// <summary>
        /// Design-time only. The setters run, but Update and SendGAEvent return early in design
        /// mode.
        /// </summary>
        public SettingPreferencesViewModel()
        {
            if (IsInDesignMode)
            {
                this.IsUsePopup = true;
                this.IsUseSound = true;
                this.SoundLevel = 3;
            } else
                throw new System.ArgumentException();
        }

        #region Util

        private void Update()
        {
            if (IsInDesignMode) return;

            // For admins the stored popup and sound values are copied forward and only
            // PinAddressType changes, so an admin toggling sound leaves the stored IsUseSound
            // untouched.
            if (_userSettingsService.User.ManagerType is not ManagerType.ADMIN)
            {
                _userSettingsService.Preferences = new Preferences(IsUsePopup, IsUseSound, SoundLevel, PinAddressType);
            }
            else
            {
                _userSettingsService.Preferences = new Preferences(
                    _userSettingsService.Preferences.IsUsePopup,
                    _userSettingsService.Preferences.IsUseSound,
                    _userSettingsService.Preferences.SoundLevel,
                    this.PinAddressType
                );
            }
        }

        private void SendGAEvent(AnalyticsEvent @event, string action)
        {
            if (!IsInDesignMode)
            {
                WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(@event, action));
            }
        }
        #endregion
    }
}
