/*
 * The implicit SoftwareArchitecture values match ProcessorArchitecture's: Unknown 0, Bit32 1,
 * Bit64 2. Only ProcessorArchitecture adds Itanium64 = 3.
 */
namespace ObleMex.Core.Infrastructure
{
    public enum ProcessorArchitecture
    {
        Unknown = 0,
        Bit32 = 1,
        Bit64 = 2,
        Itanium64 = 3
    }

    public enum SoftwareArchitecture
    {
        Unknown = 0,
        Bit32,
        Bit64,
    }
}
