/*
 * Three outcomes of an order assignment check; Assignable is the default value 0.
 */
namespace ObleMex.Core.Presentation.Model.Enums
{
    public enum OrderAssignmentCheckResultState
    {
        Assignable,
        Unassignable,
        ConfirmationRequired
    }
}
