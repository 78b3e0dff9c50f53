/*
 * Window tagged PopupDependant with the DataGridColumnSetting view model type, whose code-behind
 * reorders column settings in place. The click handler finds the clicked row's setting through the
 * button's DataContext, reads the step from the button's Tag, and moves that setting within the
 * view model's Columns.
 */
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Popup;
using System.Windows;
using System.Windows.Controls;

namespace ObleMex.View.Popup
{
    [View(ViewType.PopupDependant, ViewModelType.DataGridColumnSetting)]
    public partial class DataGridColumnSettingView : Window
    {
        public DataGridColumnSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the clicked row's column one place up (Tag -1) or down (Tag 1) in Columns, whose
        /// order Save stores.
        /// </summary>
        private void MoveColumn(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            var columns = ((DataGridColumnSettingViewModel)DataContext).Columns;
            var index = columns.IndexOf((DataGridColumnSetting)button.DataContext);
            // Tag arrives as a string and is parsed to an int, so "-1" at index 3 gives newIndex
            // 2.
            var newIndex = index + int.Parse((string)button.Tag);
            // At an edge nothing moves: index 0 with Tag -1 gives -1.
            if (newIndex >= 0 && newIndex < columns.Count)
            {
                columns.Move(index, newIndex);
            }
        }
    }
}
