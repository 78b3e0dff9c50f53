/*
 * Order filtering switch with its partner-based and region-based settings.
 */
namespace ObleMex.Core.Domain.Model
{
    public class OrderFiltering
    {
        public bool IsEnabled { get; set; }
        public FilterByPartner FilterByPartner { get; set; }
        public FilterByRegion FilterByRegion { get; set; }
    }
}
