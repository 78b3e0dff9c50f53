/*
 * Reports whether a destination may be updated, with an accompanying message.
 */
namespace ObleMex.Core.Domain.Model
{
    public class DestinationUpdateAvailability
    {
        public string Message { get; set; }
        public bool IsAvailable { get; set; }
    }
}
