/*
 * Describes an error as three settable strings: a code, a message and a display message.
 */
namespace TorviVex.Model
{
    public interface IError
    {
        string ErrorCode { get; set; }
        string Message { get; set; }
        string DisplayMessage { get; set; }
    }
}
