/*
 * Shows error, message and yes/no question boxes through MessageBox, with each dialog call passed
 * to UIThreadHelper.CheckInvoke along with UIThreadHelper.UIDispatcher. The exception overload
 * first publishes an AnalyticsSendExceptionMessage on the default WeakReferenceMessenger and then
 * shows the exception text as the error.
 */
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Windows;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;

namespace ObleMex.Service
{
    public class AlertService : IAlertService
    {
        public void ShowError(string message)
        {
            UIThreadHelper.CheckInvoke(UIThreadHelper.UIDispatcher, () => MessageBox.Show(message, null, MessageBoxButton.OK, MessageBoxImage.Error));
        }

        public void ShowError(Exception exception, string? additionalInfo = null)
        {
            // The report is sent before the dialog appears; with a null exception, ToString is
            // skipped and a null message text is shown.
            SendExceptionToGA(exception, additionalInfo);
            this.ShowError(exception?.ToString());
        }

        public void ShowMessage(string message)
        {
            this.ShowMessage(message, string.Empty);
        }

        public MessageBoxResult ShowMessage(string message, string title, MessageBoxImage boxImage = MessageBoxImage.None, MessageBoxButton button = MessageBoxButton.OK, bool isMainOwner = false)
        {
            return UIThreadHelper.CheckInvoke(UIThreadHelper.UIDispatcher, () =>
            {
                // When isMainOwner is true, Application.Current.MainWindow owns the box; otherwise
                // the box has no owner window.
                if (isMainOwner == false)
                    return MessageBox.Show(message, title, button, boxImage);
                else
                    return MessageBox.Show(Application.Current.MainWindow, message, title, button, boxImage);
            });
        }

        public bool ShowQuestion(string message, bool isMainOwner = false)
        {
            return ShowQuestion(message, string.Empty, isMainOwner);
        }

        public bool ShowQuestion(string message, string title, bool isMainOwner = false)
        {
            return UIThreadHelper.CheckInvoke(UIThreadHelper.UIDispatcher, () =>
            {
                // Yes is the default button, and only a Yes answer returns true; any other result
                // returns false.
                if (isMainOwner == false)
                    return MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes;
                else
                    return MessageBox.Show(Application.Current.MainWindow, message, title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes;
            });
        }

        public void SendExceptionToGA(Exception exception, string? additionalInfo = null)
        {
            // The false flag and additionalInfo are handed to the message unchanged; any actual
            // sending is left to whoever receives it.
            WeakReferenceMessenger.Default.Send(new AnalyticsSendExceptionMessage(exception, false, additionalInfo));
        }
    }
}
