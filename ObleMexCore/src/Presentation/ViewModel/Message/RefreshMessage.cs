/*
 * Refresh request with an optional id that is null when omitted.
 */
namespace ObleMex.Core.Presentation.ViewModel.Message
{
    public class RefreshMessage
    {
        public long? Id { get; set; }

        public RefreshMessage(long? id = null)
        {
            Id = id;
        }
    }
}
