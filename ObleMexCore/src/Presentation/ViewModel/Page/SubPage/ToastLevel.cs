/*
 * Two toast severities; Info is 0 and so the default.
 */
namespace ObleMex.Core.Presentation.ViewModel.Page.SubPage
{
    public enum ToastLevel
    {
        Info,
        Warn,
    }
}
