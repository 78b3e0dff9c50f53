namespace ObleMex.Helper.TransString
{
    /// <summary>
    /// A token that exposes a read-only Text string.
    /// </summary>
    public interface ITextToken
    {
        string Text { get; }
    }
}
