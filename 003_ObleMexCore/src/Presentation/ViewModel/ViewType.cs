namespace ObleMex.Core.Presentation.ViewModel
{
    public enum ViewType
    {
        /// <summary>
        /// Page is 0 and so is the default display kind.
        /// </summary>
        Page,
        Popup,
        Window
    }
}
