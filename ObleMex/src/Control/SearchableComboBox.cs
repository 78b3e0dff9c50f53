/*
 * A ComboBox whose template holds a search TextBox that narrows the items shown. Setting
 * ItemsSource installs Filter on the source's default collection view. Applying the template hooks
 * typing to a throttled view refresh and hooks drop-down opening to a delayed focus of the search
 * box. Up and Down in the box move the selection. Dispose unhooks the key handler and ends both
 * subscriptions.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ObleMex.Core.Application.Util;

namespace ObleMex.Control
{
    /// <summary>
    /// Without a TextBox of this name in the template, searching and key handling are never wired,
    /// and Filter lets every item through.
    /// </summary>
    [TemplatePart(Name = "PART_SearchTextBox", Type = typeof(TextBox))]
    public class SearchableComboBox : ComboBox, IDisposable
    {
        /// <summary>
        /// Only the last dot-separated segment is used, read directly on each item: "Customer.Name"
        /// reads the item's own Name property.
        /// </summary>
        public static readonly DependencyProperty SearchMemberPathProperty =
            DependencyProperty.Register("SearchMemberPath", typeof(string), typeof(SearchableComboBox), new PropertyMetadata());

        public string SearchMemberPath
        {
            get => (string)GetValue(SearchMemberPathProperty);
            set => SetValue(SearchMemberPathProperty, value);
        }

        private TextBox _searchTextBox;
        private ICollectionView _view;
        private IDisposable _searchTextSubscriber;
        private IDisposable _dropDownOpenSubscriber;
        private bool _isDisposed;

        /// <summary>
        /// Makes the control look up a default style keyed by this type instead of using
        /// ComboBox's.
        /// </summary>
        static SearchableComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchableComboBox), new FrameworkPropertyMetadata(typeof(SearchableComboBox)));
        }
        ~SearchableComboBox()
        {
            Dispose();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if(GetTemplateChild("PART_SearchTextBox") is TextBox searchTextBox)
            {
                _searchTextBox = searchTextBox;
                _searchTextBox.PreviewKeyDown += _searchTextBox_PreviewKeyDown;
                // The event fires only after 550 ms without typing, so typing "abc" quickly
                // refreshes once. The callback runs off the UI thread, so the refresh is posted to
                // the UI dispatcher.
                _searchTextSubscriber = Observable.FromEventPattern<TextChangedEventHandler, TextChangedEventArgs>(
                    h => _searchTextBox.TextChanged += h, 
                    h => _searchTextBox.TextChanged -= h)
                    .Throttle(TimeSpan.FromMilliseconds(550))
                    .Subscribe(_ => UIThreadHelper.UIDispatcher.BeginInvoke(new Action(() => _view?.Refresh())));
                // The 100 ms delay lets the drop-down finish opening before the search box takes
                // focus and selects its text for overwriting.
                _dropDownOpenSubscriber = Observable.FromEventPattern<EventHandler, EventArgs>(
                    h => DropDownOpened += h,
                    h => DropDownOpened -= h)
                    .Delay(TimeSpan.FromMilliseconds(100))
                    .Subscribe(_ => UIThreadHelper.UIDispatcher.BeginInvoke(new Action(() =>
                        {
                            _searchTextBox.SelectAll();
                            _searchTextBox.Focus();
                        })));

            }
        }

        private bool Filter(object obj)
        {
            dynamic dyObj = obj;
            // A blank search text or blank path shows all items.
            if (string.IsNullOrWhiteSpace(_searchTextBox?.Text) || string.IsNullOrWhiteSpace(SearchMemberPath))
                return true;

            try
            {
                // Escape makes the typed text match literally, so "a.b" does not treat the dot as
                // a wildcard. A missing property, a null value or a non-string value throws and is
                // caught, which hides the item.
                return System.Text.RegularExpressions.Regex.IsMatch(ReflectOnPath(dyObj, SearchMemberPath), System.Text.RegularExpressions.Regex.Escape(_searchTextBox?.Text), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        private object ReflectOnPath(object obj, string path)
        {
            return obj.GetType().GetProperty(path.Split('.').LastOrDefault())
                        .GetValue(obj, null);
        }

        private void _searchTextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // When the filter hides everything, the keys are left for normal handling.
            if (Items.IsEmpty)
                return;

            if (e.Key == System.Windows.Input.Key.Down)
            {
                // Handled stops the ComboBox from also handling the arrow key. Items.Count
                // reflects the filtered view, so Down stops at the last visible item.
                e.Handled = true;
                if (SelectedIndex < Items.Count - 1)
                    SelectedIndex++;
                _searchTextBox.Focus();
            }
            else if (e.Key == System.Windows.Input.Key.Up)
            {
                e.Handled = true;
                if (SelectedIndex > 0)
                    SelectedIndex--;
                _searchTextBox.Focus();
            }
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            if(newValue != null)
            {
                // The default view is shared by everything bound to the same collection, so the
                // filter applies there too.
                _view = CollectionViewSource.GetDefaultView(newValue);
                _view.Filter = Filter;
            }
        }

        protected virtual void Dispose(bool isDisposing)
        {
            if (_isDisposed)
                return;

            if (isDisposing)
            {
                if (_searchTextBox != null)
                    _searchTextBox.PreviewKeyDown -= _searchTextBox_PreviewKeyDown;
                _searchTextSubscriber?.Dispose();
                _dropDownOpenSubscriber?.Dispose();
            }
            // Set last so that repeated calls do nothing.
            _isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup is already done, so the finalizer no longer needs to run.
            GC.SuppressFinalize(this);
        }
    }
}
