/*
 * Carries the outcome of an order assignment; its constructor takes message before title, the
 * reverse of OrderAssignmentCheckResult.
 */
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Presentation.Model
{
    public class OrderAssignmentResult
    {
        public OrderAssignmentResultState State { get; set; }

        public string? Message { get; set; }

        public string? Title { get; set; }

        public OrderAssignmentResult(OrderAssignmentResultState state, string? message = null, string? title = null)
        {
            State = state;
            Message = message;
            Title = title;
        }
    }
}
