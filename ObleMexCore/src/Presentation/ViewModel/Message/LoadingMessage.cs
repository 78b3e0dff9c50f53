/*
 * Tells receivers whether loading has started or finished, fixed at construction.
 */
namespace ObleMex.Core.Presentation.ViewModel.Message
{
    public class LoadingMessage
    {
        public bool IsLoading { get; }

        public LoadingMessage(bool isLoading)
        {
            IsLoading = isLoading;
        }
    }
}
