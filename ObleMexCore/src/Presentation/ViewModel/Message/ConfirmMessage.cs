/*
 * Carries a yes/no answer from a confirmation, fixed at construction.
 */
namespace ObleMex.Core.Presentation.ViewModel.Message
{
    public class ConfirmMessage
    {
        public bool IsConfirmed { get; }

        public ConfirmMessage(bool isConfirmed)
        {
            IsConfirmed = isConfirmed;
        }
    }
}
