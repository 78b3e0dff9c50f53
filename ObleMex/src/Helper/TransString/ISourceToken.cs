/*
 * A token that exposes a read-only Source string.
 */
namespace ObleMex.Helper.TransString
{
    public interface ISourceToken
    {
        string Source { get; }
    }
}
