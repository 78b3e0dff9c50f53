/*
 * Lists six Mcash adjustment view operations; Create, being first, is the default value 0.
 */
namespace ObleMex.Core.Presentation.Model.Enums
{
    public enum McashAdjustmentViewOperation
    {
        Create,
        Stop,
        ResumeOrDelete,
        DeleteRequested,
        AcceptOrDecline,
        Recreate,
    }
}
