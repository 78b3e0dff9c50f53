/*
 * Marks an entity as a partner or an agent, with fixed values 0 and 1.
 */
namespace ObleMex.Core.Domain.Enums
{
    public enum EntityType
    {
        Partner = 0,
        Agent = 1
    }
}
