using System.Collections.Generic;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model.Store
{
    /// <summary>
    /// Store search for one monitoring branch; a null member adds no condition.
    /// </summary>
    public class FindStoresParam
    {
        public long? MonitoringPartnerId { get; set; }
        public string Name { get; set; }   // 상점명
        public string Address { get; set; }
        public StoreStatus OperatingStatus { get; set; }
        public bool? IsNew { get; set; }   // 신규 상점만
        public List<PrepaidProtectServiceSubscribedStatus> PrepaidProtectServiceSubscribedStatuses { get; set; }
        public StoreManageType? ManageType { get; set; }
        public int? Page { get; set; }
        public int? Size { get; set; }
    }
}
