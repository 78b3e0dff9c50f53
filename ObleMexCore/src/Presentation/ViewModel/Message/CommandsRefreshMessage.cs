/*
 * A message with no data that acts as a signal; the single shared Instance is reused for every
 * send.
 */
namespace ObleMex.Core.Presentation.ViewModel.Message
{
    public class CommandsRefreshMessage
    {
        public static CommandsRefreshMessage Instance { get; } = new CommandsRefreshMessage();
    }
}
