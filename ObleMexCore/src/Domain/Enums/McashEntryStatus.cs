/*
 * Four entry states with LocalizedEnum keys but no EnumMember strings, so ToString gives the
 * member name. COMPLETED is 0 and the default; PROCESSING_DELAYED uses the key "delay".
 */
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Domain.Enums
{
    public enum McashEntryStatus
    {
        [LocalizedEnum("complete", NameResourceType = typeof(Resources))]
        COMPLETED,
        
        [LocalizedEnum("pending", NameResourceType = typeof(Resources))]
        PENDING,
        
        [LocalizedEnum("processing", NameResourceType = typeof(Resources))]
        PROCESSING,
        
        [LocalizedEnum("delay", NameResourceType = typeof(Resources))]
        PROCESSING_DELAYED
    }
}
