/*
 * Walks a view model's public instance properties through reflection and asks every relay command
 * found among their values to re-evaluate CanExecute on the UI thread.
 */
using System.Reflection;
using CommunityToolkit.Mvvm.Input;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.Core.Presentation.Helper
{
    public static class CommandHelper
    {
        public static void NotifyCanExecuteChanged(this ViewModelBase viewModel)
        {
            var properties = viewModel.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var property in properties)
            {
                var value = property.GetValue(viewModel);
                // Each command is queued separately onto the UI thread, so bound controls refresh
                // even when this is called from a background thread.
                if (value is IRelayCommand command)
                    UIThreadHelper.RunOnUIThread(() =>
                    {
                        command.NotifyCanExecuteChanged();
                    });
            }
        }
    }
}
