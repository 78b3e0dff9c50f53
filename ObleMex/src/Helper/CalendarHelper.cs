/*
 * Exposes two static commands that take a Calendar as their parameter. Each sets the calendar's
 * selected and displayed date to today or yesterday, based on
 * Core.Application.ServerDateTime.Today, and then closes the Popup that directly holds the
 * calendar.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace ObleMex.Helper
{
    public static class CalendarHelper
    {
        /// <summary>
        /// 오늘 날짜로 표시
        /// </summary>
        public static ICommand SelectTodayCommand { get; } = new RelayCommand<Calendar>(SelectToday);

        /// <summary>
        /// 어제 날짜로 표시
        /// </summary>
        public static ICommand SelectYesterdayCommand { get; } = new RelayCommand<Calendar>(SelectYesterday);

        private static void SelectToday(Calendar calendar)
        {
            // A null parameter turns both calls into no-ops.
            calendar?.SetDate(Core.Application.ServerDateTime.Today);
            calendar?.CloseParentPopup();
        }

        private static void SelectYesterday(Calendar calendar)
        {
            calendar?.SetDate(Core.Application.ServerDateTime.Today.AddDays(-1));
            calendar?.CloseParentPopup();
        }

        private static void SetDate(this Calendar calendar, DateTime date)
        {
            calendar.SelectedDate = date;
            // DisplayDate is moved as well, so the calendar shows the month of the chosen date.
            calendar.DisplayDate = date;
        }

        private static void CloseParentPopup(this Calendar calendar)
        {
            // Only a Popup that is the calendar's direct logical Parent is closed; any other
            // parent is left as it is.
            if (calendar.Parent is System.Windows.Controls.Primitives.Popup popup)
                popup.IsOpen = false;
        }
    }
}
