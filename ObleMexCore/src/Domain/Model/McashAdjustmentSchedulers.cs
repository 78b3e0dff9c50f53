/*
 * Wraps the sequence of Mcash adjustment scheduler records returned together.
 */
using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model
{
    public class McashAdjustmentSchedulers
    {
        public IEnumerable<McashAdjustmentScheduler> McashAdjustmentSchedulerInfos { get; set; }
    }
}
