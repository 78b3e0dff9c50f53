/*
 * A DataGrid text column whose IsEnabled property shows the column when true and collapses it when
 * false.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObleMex.Control
{
    public class CustomDataGridTextColumn : DataGridTextColumn
    {
        /// <summary>
        /// The default is true, and the callback runs only on a change, so Visibility is left
        /// untouched until IsEnabled first changes.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
                DependencyProperty.Register(
                    nameof(IsEnabled),
                    typeof(bool),
                    typeof(CustomDataGridTextColumn), 
                    new PropertyMetadata(true, new PropertyChangedCallback(OnIsEnabledChanged))
                );

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(d is CustomDataGridTextColumn column && e.NewValue is bool isEnabled)
            {
                column.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
