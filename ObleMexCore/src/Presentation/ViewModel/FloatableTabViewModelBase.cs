/*
 * Holds the bindable state of a tab that can be docked or floated: its order number, display name,
 * pinned flag and icon, each set through SetProperty so bound views update only when a value
 * changes. Cleanup is an empty virtual hook that subclasses can override, called by the dock when
 * a closed tab is not floating.
 */
using System.Windows.Media;
using ObleMex.Core.Presentation.Interface;

namespace ObleMex.Core.Presentation.ViewModel
{
    /// <summary>
    /// ViewModel for floatable tab items
    /// </summary>
    public abstract class FloatableTabViewModelBase : ManagerViewModelBase, ICleanup
    {
        /// <summary>
        /// Zero means no number is assigned yet; the dock gives such a tab the next number when it
        /// joins other docked tabs.
        /// </summary>
        private int _tabNumber = 0;
        public int TabNumber
        {
            get => _tabNumber;
            set
            {
                SetProperty(ref _tabNumber, value);
            }
        }

        private string _tabName;
        public string TabName
        {
            get => _tabName;
            set
            {
                SetProperty(ref _tabName, value);
            }
        }

        private bool _isPinned;
        public bool IsPinned
        {
            get => _isPinned;
            set
            {
                SetProperty(ref _isPinned, value);
            }
        }

        private ImageSource _tabIcon;
        public ImageSource TabIcon
        {
            get => _tabIcon;
            set
            {
                SetProperty(ref _tabIcon, value);
            }
        }

        public virtual void Cleanup() { }
    }
}
