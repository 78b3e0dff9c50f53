/*
 * A photo viewer that steps through a list of overload photo URLs from a chosen starting position.
 * SetParameters supplies the list and the starting index, then resolves the current URL. The
 * CurrentIndex setter keeps a one-based DisplayIndex in step and re-evaluates the next and
 * previous commands. Those commands' predicates keep the index within the list's bounds.
 */
using System.Collections.Generic;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class OverloadPhotosViewModel : ManagerViewModelBase
    {
        /// <summary>
        /// -1 means no photo is selected yet, which gives a DisplayIndex of 0.
        /// </summary>
        private int _currentIndex = -1;
        public List<string> PhotoUrls { get; set; }

        public int CurrentIndex
        {
            get => _currentIndex;
            set
            {
                if (SetProperty(ref _currentIndex, value))
                {
                    // DisplayIndex has a plain setter, so its change is raised here by hand. Index
                    // 2 shows as 3.
                    DisplayIndex = value + 1;
                    OnPropertyChanged(nameof(DisplayIndex));
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        public int DisplayIndex { get; set; }

        private string _currentPhotoUrl;
        public string CurrentPhotoUrl { get => _currentPhotoUrl; set => SetProperty(ref _currentPhotoUrl, value); }

        private ICommand _nextPhotoCommand;
        public ICommand NextPhotoCommand => _nextPhotoCommand ??=
            new RelayCommand(GoNextPhoto, () => CurrentIndex < PhotoUrls?.Count - 1);

        private ICommand _previousPhotoCommand;
        public ICommand PreviousPhotoCommand => _previousPhotoCommand ??=
            new RelayCommand(GoPrevPhoto, () => CurrentIndex > 0);

        public OverloadPhotosViewModel()
        {
            if (IsInDesignMode)
            {
                PhotoUrls = new List<string> 
                {
                    "https://photos.example/overload/1.jpg",
                    "https://photos.example/overload/2.jpg",
                    "https://photos.example/overload/2.jpg"
                };
                CurrentIndex = 0;
                CurrentPhotoUrl = PhotoUrls[CurrentIndex];
            }
        }

        public override void SetParameters(params object[] parameters)
        {
            if (parameters is { Length: > 1 })
            {
                // Expects the list first and a boxed int second. With `as`, a first entry of any
                // other type gives null.
                PhotoUrls = parameters[0] as List<string>;
                CurrentIndex = (int)parameters[1];
                // The index must be set before this lookup because the URL is read at that
                // position.
                CurrentPhotoUrl = PhotoUrls[CurrentIndex];
            }
        }

        private void GoNextPhoto()
        {
            // The pre-increment goes through the CurrentIndex setter first, so DisplayIndex and
            // command states update before the new URL is read.
            CurrentPhotoUrl = PhotoUrls[++CurrentIndex];
        }

        private void GoPrevPhoto()
        {
            CurrentPhotoUrl = PhotoUrls[--CurrentIndex];
        }
    }
}
