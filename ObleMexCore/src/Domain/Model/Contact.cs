/*
 * Contact name with up to two phone numbers.
 */
namespace ObleMex.Core.Domain.Model
{
    public class Contact
    {
        public string Name { get; set; }
        public string PhoneNumber1 { get; set; }
        public string PhoneNumber2 { get; set; }
    }
}
