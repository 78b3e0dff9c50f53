/*
 * Preset notes a store can attach for the applicant, each labeled through a LocalizedEnum resource
 * key. Empty comes first and is thus the default value 0, and values follow declaration order up
 * to CustomInput at 5.
 */
using ObleMex.Core.Presentation.Helper;

namespace ObleMex.Core.Presentation.Model.Enums
{
    public enum StoreApplicantNoteOption
    {
        [LocalizedEnum("empty", NameResourceType = typeof(Properties.Resources))]
        Empty,
        [LocalizedEnum("leave_at_door_and_ring_bell", NameResourceType = typeof(Properties.Resources))]
        LeaveAtDoorAndRingBell,
        [LocalizedEnum("leave_at_door_and_knock", NameResourceType = typeof(Properties.Resources))]
        LeaveAtDoorAndKnock,
        [LocalizedEnum("leave_at_door_no_ring_or_knock", NameResourceType = typeof(Properties.Resources))]
        LeaveAtDoorNoRingOrKnock,
        [LocalizedEnum("receive_in_person", NameResourceType = typeof(Properties.Resources))]
        ReceiveInPerson,
        [LocalizedEnum("custom_input", NameResourceType = typeof(Properties.Resources))]
        CustomInput
    }
}
