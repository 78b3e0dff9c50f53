/*
 * Immutable notification and map settings that can only be set through the constructor;
 * UserSettingsService saves them as JSON and falls back to popup and sound on, level 3, BUNJI
 * addresses.
 */
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Application.Model
{
    public class Preferences
    {
        public Preferences(bool isUsePopup, bool isUseSound, int soundLevel, AddressType pinAddressType)
        {
            IsUsePopup = isUsePopup;
            IsUseSound = isUseSound;
            SoundLevel = soundLevel;
            PinAddressType = pinAddressType;
        }

        public bool IsUsePopup { get; }
        public bool IsUseSound { get; }
        public int SoundLevel { get; }
        public AddressType PinAddressType { get; }
    }
    
}
