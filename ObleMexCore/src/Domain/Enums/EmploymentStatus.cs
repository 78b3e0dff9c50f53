/*
 * Employment states, mapped to upper snake case text by EnumMember and to Resources labels by
 * LocalizedEnum.
 */
using System.Runtime.Serialization;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    public enum EmploymentStatus
    {
        [LocalizedEnum(nameof(Resources.employment_status_employed), NameResourceType = typeof(Resources)), EnumMember(Value = "EMPLOYED")]
        Employed,
    
        [LocalizedEnum(nameof(Resources.employment_status_leave_of_absence), NameResourceType = typeof(Resources)), EnumMember(Value = "LEAVE_OF_ABSENCE")]
        LeaveOfAbsence,
    
        /// <summary>
        /// The member name, its EnumMember text UNEMPLOYED and its label key
        /// employment_status_not_employed are spelled three different ways.
        /// </summary>
        [LocalizedEnum(nameof(Resources.employment_status_not_employed), NameResourceType = typeof(Resources)), EnumMember(Value = "UNEMPLOYED")]
        Unemployed
    }
}
