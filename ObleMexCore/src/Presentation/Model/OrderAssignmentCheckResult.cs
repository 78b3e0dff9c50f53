/*
 * Carries the outcome of a check made before assigning orders: a state plus an optional title and
 * message.
 */
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Presentation.Model
{
    public class OrderAssignmentCheckResult
    {
        public OrderAssignmentCheckResultState State { get; set; }

        public string? Title { get; set; }

        public string? Message { get; set; }

        public OrderAssignmentCheckResult(OrderAssignmentCheckResultState state, string? title = null, string? message = null)
        {
            Title = title;
            Message = message;
            State = state;
        }
    }
}
