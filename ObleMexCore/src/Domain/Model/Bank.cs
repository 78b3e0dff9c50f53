/*
 * Bank identified by a code, with its display name.
 */
namespace ObleMex.Core.Domain.Model
{
    public class Bank
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
