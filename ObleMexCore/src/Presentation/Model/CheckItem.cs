/*
 * Wraps one item with a checked flag and an enabled flag for a checkable list. A change to either
 * flag raises a property-change notification through the toolkit's SetProperty. Item is fixed at
 * construction.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ObleMex.Core.Presentation.Model
{
    public class CheckItem<T> : ObservableObject
    {
        public T Item { get; }

        private bool _isChecked;

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public CheckItem(T item)
        {
            Item = item;
        }

        /// <summary>
        /// The constructors write the backing fields directly, so initial values raise no change
        /// notification. Enabled defaults to true and checked to false.
        /// </summary>
        public CheckItem(T item, bool enabled)
            : this(item)
        {
            _isEnabled = enabled;
        }

        public CheckItem(T item, bool enabled, bool @checked)
            : this(item, enabled)
        {
            _isChecked = @checked;
        }
    }
}
