/*
 * Request for a new Mcash adjustment schedule: a list of senders, one receiver and the schedule
 * content.
 */
using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model
{
    public class McashAdjustmentNewScheduler
    {
        public List<McashApplicant> Senders { get; set; }
        public McashApplicant Receiver { get; set; }
        public McashAdjustmentSchedulerContent Content { get; set; }
    }

}
