/*
 * Describes a scheduled Mcash adjustment: title, main and sub category, description, total
 * adjustment amount, installment count, start time, and weekly or monthly interval values held as
 * string arrays.
 */
using System;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class McashAdjustmentSchedulerContent
    {
        public string Title { get; set; }
        public McashMainCategory MainCategory { get; set; }
        public string SubCategory { get; set; }
        public string Description { get; set; }
        public double TotalAdjustmentAmount { get; set; }
        public int InstallmentCount { get; set; }
        public DateTime StartedAt { get; set; }
        public string[] WeeklyInterval { get; set; }
        public string[] MonthlyInterval { get; set; }
    }
}
