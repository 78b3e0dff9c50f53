/*
 * Paged query for Mcash entries: a required end date, an optional start date and applicant, and
 * status and category lists as strings.
 */
using System;
using System.Collections.Generic;

namespace ObleMex.Core.Domain.Model
{
    public class McashEntriesFilter
    {
        public long? ApplicantUserId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public List<string> Statuses { get; set; }
        public List<string> MainCategories { get; set; }
        public List<string> AllMainCategories { get; set; } 
        public int Page { get; set; }
        public int Size { get; set; }
    }
}
