namespace ObleMex.Core.Presentation.Model.Enums
{
    /// <summary>
    /// These are outcomes of an assignment attempt. Canceled is kept apart from Failed.
    /// </summary>
    public enum OrderAssignmentResultState
    {
        Assigned,
        Canceled,
        Failed,
        /// <summary>
        /// Assigned, and the order has already been picked up, so nothing is left to assign.
        /// </summary>
        AssignedAndPickedUp
    }
}
