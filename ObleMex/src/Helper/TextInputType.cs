/*
 * Kinds of text input, with Normal as the zero default.
 */
namespace ObleMex.Helper
{
    public enum TextInputType : int
    {
        Normal = 0,
        ID,
        Number,
        NumberWithComma,
        Phone,
        NoneZeroNumber,
        DateTime,
        BankAccount,
        CardNumber,
        HangulEnglish,
    }
}
