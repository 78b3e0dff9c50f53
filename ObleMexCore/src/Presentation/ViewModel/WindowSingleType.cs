/*
 * Two modes, Active and PreviousClose; Active is the default value 0.
 */
namespace ObleMex.Core.Presentation.ViewModel
{
    public enum WindowSingleType
    {
        Active,
        PreviousClose
    }
}
