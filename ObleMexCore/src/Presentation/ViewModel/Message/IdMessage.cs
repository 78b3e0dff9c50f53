/*
 * Carries a nullable id, so receivers must handle a missing id.
 */
namespace ObleMex.Core.Presentation.ViewModel.Message
{
    public class IdMessage
    {
        public long? Id { get; }

        public IdMessage(long? id)
        {
            Id = id;
        }
    }
}
