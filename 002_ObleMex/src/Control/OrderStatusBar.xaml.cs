using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Control
{
    public partial class OrderStatusBar : UserControl
    {
        /// <summary>
        /// Registered without a default or a change callback, so this reads false until set.
        /// </summary>
        public static readonly DependencyProperty ReturnRequestedProperty =
            DependencyProperty.Register("ReturnRequested", typeof(bool), typeof(OrderStatusBar), new PropertyMetadata());
        public bool ReturnRequested
        {
            get => (bool)GetValue(ReturnRequestedProperty);
            set => SetValue(ReturnRequestedProperty, value);
        }

        /// <summary>
        /// The type is nullable and the metadata gives no default, so this reads null until set.
        /// </summary>
        public static readonly DependencyProperty OrderStatusProperty =
            DependencyProperty.Register("OrderStatus", typeof(OrderStatus?), typeof(OrderStatusBar), new PropertyMetadata());
        public OrderStatus? OrderStatus
        {
            get => (OrderStatus?)GetValue(OrderStatusProperty);
            set => SetValue(OrderStatusProperty, value);
        }

        public OrderStatusBar()
        {
            InitializeComponent();
        }
    }
}
