/*
 * Code-behind for a status bar control that turns its bindable order status into a named visual
 * state. Setting OrderStatus runs the change callback, which picks the state and animates into it.
 * ReturnRequested is a plain bindable flag with no callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Control
{
    public partial class OrderStatusBar : UserControl
    {
        /// <summary>
        /// Registered with default metadata, so it starts false and has no change callback; setting
        /// it triggers no state change here.
        /// </summary>
        public static readonly DependencyProperty ReturnRequestedProperty =
            DependencyProperty.Register("ReturnRequested", typeof(bool), typeof(OrderStatusBar), new PropertyMetadata());
        public bool ReturnRequested
        {
            get => (bool)GetValue(ReturnRequestedProperty);
            set => SetValue(ReturnRequestedProperty, value);
        }

        /// <summary>
        /// The default value is null, so no visual state is applied until a status is first set.
        /// </summary>
        public static readonly DependencyProperty OrderStatusProperty =
            DependencyProperty.Register("OrderStatus", typeof(OrderStatus?), typeof(OrderStatusBar), new PropertyMetadata(OnOrderStatusChanged));
        public OrderStatus? OrderStatus
        {
            get => (OrderStatus?)GetValue(OrderStatusProperty);
            set => SetValue(OrderStatusProperty, value);
        }

        public OrderStatusBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Goes to the visual state named after the status, PICKED_UP to "Pickedup". A null status
        /// keeps the current state.
        /// </summary>
        private static void OnOrderStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is OrderStatusBar bar && e.NewValue is OrderStatus status)
            {
                var name = status.ToString().Replace("_", string.Empty);
                // Only the first character keeps its case and the rest is lowercased, so the
                // template's state names must match that form exactly. If no state has that name,
                // GoToState returns false and the bar stays as it was.
                VisualStateManager.GoToState(bar, name.Substring(0, 1) + name.Substring(1).ToLowerInvariant(), true);
            }
        }
    }
}
