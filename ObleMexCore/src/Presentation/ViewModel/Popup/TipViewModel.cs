/*
 * Declares a popup view model with no members beyond ManagerViewModelBase.
 */
namespace ObleMex.Core.Presentation.ViewModel.Popup;

public class TipViewModel : ManagerViewModelBase
{
    
}
