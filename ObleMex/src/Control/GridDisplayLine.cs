/*
 * Choices of which grid lines to show, with None as the zero default.
 */
namespace ObleMex.Control
{
    public enum GridDisplayLine : int
    {
        None = 0,
        Both,
        Vertical,
        Horizontal
    }
}
