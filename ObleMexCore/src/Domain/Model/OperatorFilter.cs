/*
 * Optional search and paging criteria for operators by name, number, username or partner, plus
 * multi-partner monitoring settings.
 */
namespace ObleMex.Core.Domain.Model
{
    public class OperatorFilter
    {
        public string Name { get; set; }
        public string OperatorNumber { get; set; }
        public int? Page { get; set; }
        public long? PartnerId { get; set; }
        public int? Size { get; set; }
        public string Username { get; set; }
        public MultiPartnerMonitoringOption MultiPartnerMonitoringOption { get; set; }
    }
}
