namespace ObleMex.Core.Presentation.Interface
{
    /// <summary>
    /// A view model that releases what it holds when its view goes away for good.
    /// </summary>
    public interface ICleanup
    {
        void Cleanup();
    }
}
