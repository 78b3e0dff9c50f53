using System;
using System.IO;
using System.Windows.Media;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Service
{
    /// <summary>
    /// Plays the notification sounds shipped beside the program (Sound\*.wav), following the user's
    /// preferences: nothing plays while IsUseSound is off, and SoundLevel 0-5 sets the volume.
    /// Callers run it on the UI thread.
    /// </summary>
    public class SoundService : ISoundService
    {
        private const int MaxSoundLevel = 5;
        private const string SoundFolderName = "Sound";
        private const string NewOrderSoundFileName = "new_order.wav";
        private const string McashSoundFileName = "mcash.wav";

        private readonly IUserSettingsService _userSettingsService;

        // Kept as fields so a player is not collected while it is still playing.
        private MediaPlayer _newOrderPlayer;
        private MediaPlayer _mcashPlayer;

        public SoundService(IUserSettingsService userSettingsService)
        {
            _userSettingsService = userSettingsService;
        }

        public void PlayNewOrderSound()
        {
            Play(ref _newOrderPlayer, NewOrderSoundFileName);
        }

        public void PlayMcashSound()
        {
            Play(ref _mcashPlayer, McashSoundFileName);
        }

        private void Play(ref MediaPlayer player, string fileName)
        {
            var preferences = _userSettingsService.Preferences;
            if (!preferences.IsUseSound || preferences.SoundLevel <= 0)
            {
                return;
            }

            if (player == null)
            {
                player = new MediaPlayer();
                player.Open(new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SoundFolderName, fileName)));
            }

            player.Volume = (double)preferences.SoundLevel / MaxSoundLevel;
            // Rewinds first, so a sound that arrives while the last one plays starts again.
            player.Stop();
            player.Play();
        }
    }
}
