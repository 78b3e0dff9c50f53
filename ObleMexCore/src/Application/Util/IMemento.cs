/*
 * A memento exposes a read-only snapshot State of type T.
 */
namespace ObleMex.Core.Application.Util
{
    public interface IMemento<T>
    {
        T State { get; }
    }
}
