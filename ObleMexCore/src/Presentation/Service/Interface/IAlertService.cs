using System;
using System.Windows;

namespace ObleMex.Core.Presentation.Service.Interface
{
    public interface IAlertService
    {
        void ShowError(string message);
        /// <summary>
        /// additionalInfo is optional and defaults to null.
        /// </summary>
        void ShowError(Exception exception, string additionalInfo = null);
        void ShowMessage(string message);
        /// <summary>
        /// The defaults give an OK-only box with no title and no icon. The returned MessageBoxResult
        /// shows which button closed it.
        /// </summary>
        MessageBoxResult ShowMessage(string message, string title = null, MessageBoxImage image = MessageBoxImage.None, MessageBoxButton button = MessageBoxButton.OK, bool isMainOwner = false);
        /// <summary>
        /// This returns a bool rather than a MessageBoxResult, so only two-way answers fit.
        /// </summary>
        bool ShowQuestion(string message, bool isMainOwner = false);
        bool ShowQuestion(string message, string title, bool isMainOwner = false);
        /// <summary>
        /// This takes the same arguments as the exception overload of ShowError.
        /// </summary>
        void SendExceptionToGA(Exception exception, string additionalInfo = null);
    }
}
