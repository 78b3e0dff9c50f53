/*
 * ListBox that publishes its SelectedItems through the SelectedBindingSource property after each
 * selection change and takes any list written to that property as the new selection. When its
 * template supplies a ToggleButton named PART_SelectAllButton, the button is kept checked exactly
 * when every item is selected, and its clicks select or clear all items.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ObleMex.Control
{
    [TemplatePart(Name = ElementSelectAll, Type = typeof(ToggleButton))]
    public class SelectionBox : ListBox
    {
        static SelectionBox()
        {
            SelectedBindingSourceProperty = DependencyProperty.Register(
                "SelectedBindingSource",
                typeof(IList),
                typeof(SelectionBox),
                new PropertyMetadata(null, OnBindableSelectedItemsChanged));

            // The default style key is ListBox, so the default template is the plain ListBox one
            // and the select-all part exists only under a custom template.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SelectionBox),
                new FrameworkPropertyMetadata(typeof(ListBox)));
        }

        public static readonly DependencyProperty SelectedBindingSourceProperty;

        private const string ElementSelectAll = "PART_SelectAllButton";

        private ToggleButton _toggleAllButton;

        /// <summary>
        /// False for an empty list, so the toggle is unchecked when there are no items.
        /// </summary>
        private bool IsAllSelected => Items?.Count > 0 && SelectedItems?.Count == Items?.Count;

        public IList SelectedBindingSource
        {
            get => (IList)GetValue(SelectedBindingSourceProperty);
            set => SetValue(SelectedBindingSourceProperty, value);
        }

        public override void OnApplyTemplate()
        {
            if (GetTemplateChild(ElementSelectAll) is ToggleButton toggle)
            {
                _toggleAllButton = toggle;
                toggle.IsChecked = IsAllSelected;
                toggle.Click += SelectAll_Click;
            }

            base.OnApplyTemplate();
        }

        protected override void OnSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (_toggleAllButton != null)
            {
                _toggleAllButton.IsChecked = IsAllSelected;
            }
            SelectedBindingSource = SelectedItems;
            base.OnSelectionChanged(e);
        }

        private static void OnBindableSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any IEnumerable written to SelectedBindingSource, including through a binding,
            // replaces the selection through SetSelectedItems; null is ignored.
            if (d is SelectionBox selectionBox && e.NewValue is IEnumerable)
            {
                selectionBox.SetSelectedItems((System.Collections.IEnumerable)e.NewValue);
            }

        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {

            if (sender is ToggleButton button)
            {
                // In Single mode a checked click does nothing, and the toggle keeps its checked
                // state until the next selection change resets it from IsAllSelected.
                if (button.IsChecked == true && SelectionMode != SelectionMode.Single)
                {
                    SelectAll();
                    return;
                }
                if (button.IsChecked == false)
                {
                    UnselectAll();
                }
            }

        }
    }
}
