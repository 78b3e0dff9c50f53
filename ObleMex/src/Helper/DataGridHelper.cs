/*
 * Declares the attached integer RightFrozenColumnCount, defaulting to 0; it has no change
 * callback, so setting it only stores the count for whatever reads it.
 */
using System.Windows;

namespace ObleMex.Helper
{
    public class DataGridHelper
    {
        public static readonly DependencyProperty RightFrozenColumnCountProperty =
            DependencyProperty.RegisterAttached("RightFrozenColumnCount", typeof(int), typeof(DataGridHelper), new PropertyMetadata(0));

        public static int GetRightFrozenColumnCount(DependencyObject obj) { return (int)obj.GetValue(RightFrozenColumnCountProperty); }

        public static void SetRightFrozenColumnCount(DependencyObject obj, int value) { obj.SetValue(RightFrozenColumnCountProperty, value); }
    }
}
