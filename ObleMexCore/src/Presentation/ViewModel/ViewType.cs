namespace ObleMex.Core.Presentation.ViewModel
{
    public enum ViewType
    {
        /// <summary>
        /// Page is 0 and so is the default display kind.
        /// </summary>
        Page,
        Popup,
        Window,
        /// <summary>
        /// A top-level window shown without blocking; owned by the main window unless HasOwner is
        /// false.
        /// </summary>
        Dialog,
        /// <summary>
        /// A modal popup owned by the window that is active when it opens.
        /// </summary>
        PopupDependant
    }
}
