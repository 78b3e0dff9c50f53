/*
 * A ListBox styled as a drop-down that supports multi-selection and shows a summary of the
 * selection in its closed header. OnApplyTemplate looks up the named template parts, and each
 * later use checks them for null. Selection changes refresh the header: an "all selected" marker,
 * the first selected item, an "and others" count, or a placeholder when nothing is selected. While
 * the popup is open, mouse handling toggles items directly. A bindable SelectedItems list is kept
 * in step with the base selection in both directions, and handlers are detached during each copy
 * so the two sides do not re-trigger each other.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Popup = System.Windows.Controls.Primitives.Popup;

namespace ObleMex.Control
{
    [TemplatePart(Name = PartPopupName, Type = typeof(Popup))]
    [TemplatePart(Name = PartPlaceHolderName, Type = typeof(TextBlock))]
    [TemplatePart(Name = PartOthersCountContentName, Type = typeof(TextBlock))]
    [TemplatePart(Name = PartFirstItemContentName, Type = typeof(TextBlock))]
    [TemplatePart(Name = PartSelectedAllContentName, Type = typeof(TextBlock))]
    [TemplatePart(Name = PartSelectAllCheckBoxName, Type = typeof(CheckBox))]
    [TemplatePart(Name = PartDeselectAllButtonName, Type = typeof(ButtonBase))]
    public class MultiSelectComboBox : ListBox
    {
        /// <summary>
        /// These names are resolved with Template.FindName in OnApplyTemplate. A part missing from
        /// the template leaves its field null, and that feature is then skipped.
        /// </summary>
        private const string PartPopupName = "PART_Popup";
        private const string PartPlaceHolderName = "PART_PlaceHolder";
        private const string PartOthersCountContentName = "PART_OthersCountContent";
        private const string PartFirstItemContentName = "PART_FirstItemContent";
        private const string PartSelectedAllContentName = "PART_SelectedAllContent";
        private const string PartSelectAllCheckBoxName = "PART_SelectAllCheckBox";
        private const string PartDeselectAllButtonName = "PART_DeselectAllButton";

        public static readonly DependencyProperty IsDropDownOpenProperty;
        public static readonly DependencyProperty MaxDropDownHeightProperty;
        public static readonly DependencyProperty ToggleButtonStyleProperty;
        public static readonly DependencyProperty HeaderDisplayMemberPathProperty;
        public static readonly DependencyProperty SelectedItemsProperty;

        /// <summary>
        /// These stay null until OnApplyTemplate runs. They also stay null if the template lacks
        /// the matching part.
        /// </summary>
        private Popup _popup;
        private TextBlock _placeHolderTextBlock;
        private TextBlock _othersCountTextBlock;
        private TextBlock _firstItemTextBlock;
        private TextBlock _selectedAllTextBlock;
        private CheckBox _selectAllCheckbox;
        private ButtonBase _deselectAllButton;

        public double MaxDropDownHeight
        {
            get => (double)GetValue(MaxDropDownHeightProperty);
            set => SetValue(MaxDropDownHeightProperty, value);
        }

        public bool IsDropDownOpen
        {
            get => (bool)GetValue(IsDropDownOpenProperty);
            set => SetValue(IsDropDownOpenProperty, value);
        }

        public Style ToggleButtonStyle
        {
            get => (Style)GetValue(ToggleButtonStyleProperty);
            set => SetValue(ToggleButtonStyleProperty, value);
        }

        public string HeaderDisplayMemberPath
        {
            get => (string)GetValue(HeaderDisplayMemberPathProperty);
            set => SetValue(HeaderDisplayMemberPathProperty, value);
        }

        /// <summary>
        /// Hides ListBox.SelectedItems with a bindable list that mirrors the real selection.
        /// Selection state itself is always read from base.SelectedItems.
        /// </summary>
        public new IList SelectedItems
        {
            get => GetValue(SelectedItemsProperty) as IList;
            set => SetValue(SelectedItemsProperty, value);
        }

        /// <summary>
        /// Compares counts only. An empty list with nothing selected counts as all selected (0 ==
        /// 0), which shows the all-selected marker and checks the checkbox.
        /// </summary>
        private bool IsAllSelected => Items.Count == base.SelectedItems.Count;

        static MultiSelectComboBox()
        {
            IsDropDownOpenProperty = DependencyProperty.Register(nameof(IsDropDownOpen), typeof(bool),
                typeof(MultiSelectComboBox));
            // Reuses the ComboBox property identifier instead of registering a new property.
            MaxDropDownHeightProperty = ComboBox.MaxDropDownHeightProperty.AddOwner(typeof(MultiSelectComboBox));
            ToggleButtonStyleProperty = DependencyProperty.Register(nameof(ToggleButtonStyle), typeof(Style),
                typeof(MultiSelectComboBox));
            HeaderDisplayMemberPathProperty = DependencyProperty.Register(nameof(HeaderDisplayMemberPath),
                typeof(string), typeof(MultiSelectComboBox));
            // Unsubscribes from the old list first, so edits to a replaced list no longer drive
            // the selection. The new list is then pushed into the base selection.
            SelectedItemsProperty = DependencyProperty.Register(nameof(SelectedItems), typeof(IList),
                typeof(MultiSelectComboBox), new FrameworkPropertyMetadata((d, e) =>
                {
                    (d as MultiSelectComboBox)?.RemoveSelectedItemsChangedHandler(e.OldValue as INotifyCollectionChanged);
                    (d as MultiSelectComboBox)?.SetNewSelectedItems(e.NewValue as IList);
                }));

            // Makes the control look up the theme style keyed by this type instead of the ListBox
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiSelectComboBox),
                new FrameworkPropertyMetadata(typeof(MultiSelectComboBox)));
        }

        public MultiSelectComboBox()
        {
            // This handler copies base selection changes into SelectedItems.
            // SetSelectedItemsBySource detaches it temporarily.
            SelectionChanged += MultiSelectComboBox_SelectionChanged;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _popup = Template.FindName(PartPopupName, this) as Popup;
            _placeHolderTextBlock = Template.FindName(PartPlaceHolderName, this) as TextBlock;
            _firstItemTextBlock = Template.FindName(PartFirstItemContentName, this) as TextBlock;
            _othersCountTextBlock = Template.FindName(PartOthersCountContentName, this) as TextBlock;
            _selectedAllTextBlock = Template.FindName(PartSelectedAllContentName, this) as TextBlock;
            _selectAllCheckbox = Template.FindName(PartSelectAllCheckBoxName, this) as CheckBox;
            _deselectAllButton = Template.FindName(PartDeselectAllButtonName, this) as ButtonBase;

            // Runs before the header binding below is created, so the first-item DataContext may
            // already be set when the binding attaches.
            SetDropDownButtonContents();

            if (_selectAllCheckbox != null)
            {
                _selectAllCheckbox.Click += SelectAllCheckbox_Click;
            }

            if (_deselectAllButton != null)
            {
                _deselectAllButton.Click += DeselectAllButton_Click;
            }

            if (_firstItemTextBlock != null)
            {
                // Without an ItemsSource, SetDropDownButtonContents never assigns a DataContext
                // here, so the first-item text shows no selected item.
                if (ItemsSource == null)
                {
                    _firstItemTextBlock.DataContext = null;
                }

                // The path is relative to the DataContext, which SetDropDownButtonContents sets to
                // the first selected item. Path and format are read once, so later changes to
                // HeaderDisplayMemberPath or ItemStringFormat take effect only when the template
                // is reapplied.
                var binding = new Binding { Path = new PropertyPath(HeaderDisplayMemberPath), StringFormat = ItemStringFormat };
                _firstItemTextBlock.SetBinding(TextBlock.TextProperty, binding);
            }

            // Brings the checkbox and deselect button in line with any selection made before the
            // template was applied.
            SetSelectedState();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // The base call raises SelectionChanged, which runs
            // MultiSelectComboBox_SelectionChanged before the header is refreshed here.
            SetDropDownButtonContents();
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            // In single mode, a mouse-up over a generated item container selects that item and
            // closes the popup. Items with no container return null and are skipped.
            if (SelectionMode == SelectionMode.Single && IsDropDownOpen)
            {
                foreach (var item in Items)
                {
                    var listItem = (ListBoxItem)ItemContainerGenerator.ContainerFromItem(item);
                    if (listItem?.IsMouseOver == true)
                    {
                        SelectedItem = item;
                        IsDropDownOpen = false;

                        break;
                    }
                }
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // With the popup closed, clicks reach the base ListBox unchanged.
            if (IsDropDownOpen == false) return;

            // The event is marked handled so ListBox click selection does not replace the
            // selection. In multiple or extended mode, the item under the pointer is toggled
            // instead, keeping all other selections.
            e.Handled = true;
            if (SelectionMode != SelectionMode.Single)
            {
                foreach (var item in Items)
                {
                    var listItem = (ListBoxItem)ItemContainerGenerator.ContainerFromItem(item);
                    if (listItem?.IsMouseOver == true)
                    {
                        listItem.IsSelected = !listItem.IsSelected;

                        return;
                    }
                }
            }

            // A click inside the popup content that is not on an item is let through, so controls
            // such as the select-all checkbox still receive it. Clicks anywhere else stay
            // swallowed while the popup is open.
            if (_popup?.Child?.IsMouseOver ?? false) e.Handled = false;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Only Return is intercepted, to toggle the popup. All other keys keep ListBox
            // navigation.
            if (e.Key != Key.Return)
            {
                base.OnKeyDown(e);

                return;
            }

            IsDropDownOpen = !IsDropDownOpen;
            e.Handled = true;
        }

        /// <summary>
        /// The all-selected visibility is set first because the first-item and others-count steps
        /// read it. Example: 5 items with 3 selected shows the first selected item plus the format
        /// filled with 2. With all 5 selected, it shows only the marker and the others text is
        /// null.
        /// </summary>
        private void SetDropDownButtonContents()
        {
            if (_selectedAllTextBlock != null)
            {
                _selectedAllTextBlock.Visibility = IsAllSelected ? Visibility.Visible : Visibility.Collapsed;
            }

            if (_firstItemTextBlock != null && ItemsSource != null)
            {
                _firstItemTextBlock.DataContext = null;
                if (_selectedAllTextBlock?.Visibility != Visibility.Visible)
                {
                    // Walks ItemsSource order, not click order, so the header shows whichever
                    // selected item comes first in the source.
                    foreach (var item in ItemsSource)
                    {
                        if (base.SelectedItems.Contains(item))
                        {
                            _firstItemTextBlock.DataContext = item;
                            break;
                        }
                    }
                }
            }

            if (_placeHolderTextBlock != null)
            {
                _placeHolderTextBlock.Visibility = base.SelectedItems?.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
            }

            if (_othersCountTextBlock != null)
            {
                // The count excludes the item already shown in the first-item text, so 4 selected
                // items give 3.
                _othersCountTextBlock.Text = base.SelectedItems?.Count > 1 && _selectedAllTextBlock?.Visibility != Visibility.Visible
                    ? string.Format(ObleMex.Core.Properties.Resources.and_others_format, base.SelectedItems.Count - 1)
                    : null;
            }
        }

        /// <summary>
        /// With no bound list, only the checkbox and button states need updating.
        /// </summary>
        private void MultiSelectComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedItems == null)
            {
                SetSelectedState();
                return;
            }

            // Detaching first stops SelectedItems_CollectionChanged from resetting the base
            // selection partway through these Add and Remove calls.
            RemoveSelectedItemsChangedHandler(SelectedItems as INotifyCollectionChanged);

            foreach (var item in e.AddedItems)
            {
                SelectedItems.Add(item);
            }

            foreach (var item in e.RemovedItems)
            {
                SelectedItems.Remove(item);
            }

            AddSelectedItemsChangedHandler(SelectedItems as INotifyCollectionChanged);

            SetSelectedState();
        }

        private void SetSelectedState()
        {
            if (_selectAllCheckbox != null)
            {
                _selectAllCheckbox.IsChecked = IsAllSelected;
            }

            if (_deselectAllButton != null)
            {
                _deselectAllButton.IsEnabled = base.SelectedItems.Count > 0;
            }
        }

        /// <summary>
        /// Called from the SelectedItems property callback. A null list only refreshes the marker
        /// and leaves the base selection as it is.
        /// </summary>
        private void SetNewSelectedItems(IList newSelectedItems)
        {
            if (_selectedAllTextBlock != null)
            {
                _selectedAllTextBlock.Visibility = IsAllSelected ? Visibility.Visible : Visibility.Collapsed;
            }

            if (newSelectedItems == null) return;

            // The new list's contents become the base selection before the handler is attached, so
            // this initial load does not come back as a collection-change event.
            SetSelectedItemsBySource();
            AddSelectedItemsChangedHandler(newSelectedItems as INotifyCollectionChanged);
        }

        private void AddSelectedItemsChangedHandler(INotifyCollectionChanged collection)
        {
            if (collection != null)
            {
                collection.CollectionChanged += SelectedItems_CollectionChanged;
            }
        }

        private void RemoveSelectedItemsChangedHandler(INotifyCollectionChanged collection)
        {
            if (collection != null)
            {
                collection.CollectionChanged -= SelectedItems_CollectionChanged;
            }
        }

        /// <summary>
        /// Any change to the bound list, of any kind, resyncs the whole base selection from it.
        /// </summary>
        private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetSelectedItemsBySource();
        }

        private void SetSelectedItemsBySource()
        {
            // SetSelectedItems raises SelectionChanged. Without detaching, that handler would
            // write the same items back into the list being read.
            SelectionChanged -= MultiSelectComboBox_SelectionChanged;
            SetSelectedItems(SelectedItems);
            SetSelectedState();
            SelectionChanged += MultiSelectComboBox_SelectionChanged;
        }

        private void DeselectAllButton_Click(object sender, RoutedEventArgs e)
        {
            // UnselectAll raises SelectionChanged, which clears the bound list and re-enables the
            // checkbox and button state through the usual handlers.
            UnselectAll();
        }

        private void SelectAllCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // The click has already toggled IsChecked, so this reads the new state. A null,
            // indeterminate value counts as unchecked and clears the selection.
            if (_selectAllCheckbox.IsChecked.GetValueOrDefault())
            {
                SelectAll();
            }
            else
            {
                UnselectAll();
            }
        }
    }
}
