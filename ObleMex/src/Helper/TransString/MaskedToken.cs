/*
 * Pairs a source string with its masked text; Source is fixed by the constructor, while Text can
 * be reassigned and reads as empty instead of null.
 */
namespace ObleMex.Helper.TransString
{
    public class MaskedToken : ITextToken, ISourceToken
    {
        private string _text;

        public string Text
        {
            get => _text ?? string.Empty;
            set => _text = value;
        }

        public string Source { get; }

        public MaskedToken(string source, string maskedText)
        {
            Source = source;
            Text = maskedText;
        }
    }
}
