namespace ObleMex.Helper.TransString
{
    /// <summary>
    /// A token whose display text is the string it was made from.
    /// </summary>
    public class StringToken : ITextToken
    {
        public string Text { get; }

        public StringToken(string text)
        {
            Text = text;
        }
    }
}
