/*
 * A store entry with status, manage type, creation time and monitoring partner name and id.
 */
using System;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class UnsharedStore
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public StoreStatus Status { get; set; }
        public DateTime? CreatedAt { get; set; }
        public StoreManageType ManageType { get; set; }
        public string MonitoringPartnerName { get; set; }
        public long MonitoringPartnerId { get; set; }

        /// <summary>
        /// Applied exactly when CreatedAt has a value; a null creation time means not applied.
        /// </summary>
        public bool IsApplied => CreatedAt.HasValue;
    }
}
