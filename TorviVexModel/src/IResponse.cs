/*
 * Pairs a read-only error of any IError type with a nullable success flag that callers can set.
 */
namespace TorviVex.Model
{
    public interface IResponse<out T> where T : IError
    {
        T Error { get; }
        bool? Success { get; set; }
    }
}
