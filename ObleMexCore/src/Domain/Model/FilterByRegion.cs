/*
 * Region-based order filtering flags for blind and delay, plus an ExposeInSec value.
 */
namespace ObleMex.Core.Domain.Model
{
    public class FilterByRegion
    {
        public bool IsBlindEnabled { get; set; }
        public bool IsDelayEnabled { get; set; }
        public int ExposeInSec { get; set; }
    }
}
