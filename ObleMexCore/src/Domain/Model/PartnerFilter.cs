/*
 * Optional partner search fields by CEO name, DongName, partner name, phone or username, with
 * nullable paging.
 */
namespace ObleMex.Core.Domain.Model
{
    public class PartnerFilter
    {
        public string CeoName { get; set; }
        public string DongName { get; set; }
        public int? Page { get; set; }
        public string PartnerName { get; set; }
        public string Phone { get; set; }
        public int? Size { get; set; }
        public string Username { get; set; }
    }
}
