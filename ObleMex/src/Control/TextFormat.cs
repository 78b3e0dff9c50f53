/*
 * Text display formats, with None as the zero default.
 */
namespace ObleMex.Control
{
    public enum TextFormat : int
    {
        None = 0,        
        NumberWithSeparator
    }
}
