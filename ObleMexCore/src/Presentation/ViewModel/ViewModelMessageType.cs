/*
 * Six message kinds for view models; Refresh, being first, is the default value 0.
 */
namespace ObleMex.Core.Presentation.ViewModel
{
    public enum ViewModelMessageType
    {
        Refresh,
        ClosePopup,
        Stop,
        LogOut,
        Mcash,
        AuthError
    }
}
