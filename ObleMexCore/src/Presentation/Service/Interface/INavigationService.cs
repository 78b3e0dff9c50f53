/*
 * Moves between screens by ViewModelType, optionally with parameters, and removes views either by
 * their ManagerViewModelBase data context or without one.
 */
using ObleMex.Core.Presentation.ViewModel;

namespace ObleMex.Core.Presentation.Service.Interface
{
    public interface INavigationService
    {
        ManagerViewModelBase PageContainerViewModel { get; }
        void Remove();
        void SingleViewsClear();
        void Remove(ManagerViewModelBase dataContext);
        void NavigateTo(ViewModelType type);
        void NavigateTo(ViewModelType type, params object[] parameters);
    }
}
