/*
 * Pickup or delivery point used by Order, combining company, department, contact and address.
 */
namespace ObleMex.Core.Domain.Model
{
    public class Location
    {
        public string CompanyName { get; set; }
        public Contact Contact { get; set; }
        public string DepartmentName { get; set; }
        public OrderAddress Address { get; set; }
    }
}
