/*
 * Holds a text and a caret index; Text reads as empty when it is unset or set to null.
 */
namespace ObleMex.Helper.TransString
{
    /// <summary>
    /// 원본
    /// </summary>
    public class OriginalString
    {
        public int CaretIndex { get; set; }

        private string _text;

        public string Text
        {
            get => _text ?? string.Empty;
            set => _text = value;
        }
    }
}
