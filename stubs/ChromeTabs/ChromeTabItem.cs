// Stand-in for ChromeTabs, written for this project.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ChromeTabs
{
    /// <summary>
    /// The container of one tab of a <see cref="ChromeTabControl"/>; its content is the tab header.
    /// Pressing it selects it; dragging it reorders or tears it off.
    /// </summary>
    public class ChromeTabItem : ContentControl
    {
        public static readonly DependencyProperty IsSelectedProperty =
            Selector.IsSelectedProperty.AddOwner(typeof(ChromeTabItem),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsSelectedChanged));

        private Point _dragStart;
        private bool _isDragging;

        static ChromeTabItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ChromeTabItem), new FrameworkPropertyMetadata(typeof(ChromeTabItem)));
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        private ChromeTabControl ParentTabControl => ItemsControl.ItemsControlFromItemContainer(this) as ChromeTabControl;

        /// <summary>
        /// The Selector takes the selection from these events.
        /// </summary>
        private static void OnIsSelectedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var tab = (ChromeTabItem)sender;
            tab.RaiseEvent(new RoutedEventArgs((bool)e.NewValue ? Selector.SelectedEvent : Selector.UnselectedEvent, tab));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            SetCurrentValue(IsSelectedProperty, true);
            _dragStart = e.GetPosition(this);
            _isDragging = false;
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!IsMouseCaptured)
            {
                return;
            }

            var position = e.GetPosition(this);
            _isDragging |= Math.Abs(position.X - _dragStart.X) >= SystemParameters.MinimumHorizontalDragDistance
                           || Math.Abs(position.Y - _dragStart.Y) >= SystemParameters.MinimumVerticalDragDistance;

            // More than a tab height above or below the tab is out of the strip.
            if (_isDragging && (position.Y < -ActualHeight || position.Y > ActualHeight * 2))
            {
                ReleaseMouseCapture();
                ParentTabControl?.TearOffTab(this, PointToScreen(position));
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (!IsMouseCaptured)
            {
                return;
            }

            var isDragging = _isDragging;
            ReleaseMouseCapture();
            if (isDragging)
            {
                ParentTabControl?.ReorderTab(this);
            }

            e.Handled = true;
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            _isDragging = false;
        }
    }
}
