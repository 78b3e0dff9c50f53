/*
 * Search criteria for Mcash adjustment schedulers: an optional applicant with sender and receiver
 * flags, category and status lists as strings, a required start-to-end date range, and name text
 * for the scheduler, creator, sender and receiver.
 */
using System;
using System.Collections.Generic;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class McashAdjustmentSchedulersFilter
    {
        public long? ApplicantUserId { get; set; }
        public bool? IsApplicantSender { get; set; }
        public bool? IsApplicantReceiver { get; set; }
        public IEnumerable<string> MainCategories { get; set; }
        /// <summary>
        /// Not nullable, so it always carries a value, the enum default when never assigned.
        /// </summary>
        public McashApplicantType ApplicantType { get; set; }
        public IEnumerable<string> Statuses { get; set; }
        public DateTime StartedAt { get; set; }
        public DateTime EndedAt { get; set; }
        public string SchedulerName { get; set; }
        public string CreatedByName { get; set; }
        public string SenderName { get; set; }
        public string ReceiverName { get; set; }
    }
}
