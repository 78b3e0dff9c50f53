/*
 * Lists four store states, each with a LocalizedEnum key and an upper-snake EnumMember string such
 * as "OUT_OF_BUSINESS". Inactive is value 0, so an unset StoreStatus reads as Inactive rather than
 * Operating.
 */
using System.Runtime.Serialization;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    public enum StoreStatus
    {
        [LocalizedEnum("inactive", NameResourceType = typeof(Resources))] [EnumMember(Value = "INACTIVE")]
        Inactive,
        
        [LocalizedEnum("operating", NameResourceType = typeof(Resources))] [EnumMember(Value = "OPERATING")]
        Operating,
        
        [LocalizedEnum("not_operating", NameResourceType = typeof(Resources))] 
        [EnumMember(Value = "NOT_OPERATING")]
        NotOperating,
        
        [LocalizedEnum("out_of_business", NameResourceType = typeof(Resources))]
        [EnumMember(Value = "OUT_OF_BUSINESS")]
        OutOfBusiness
    }
}
