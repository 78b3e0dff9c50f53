using System.Collections.Generic;
using System.Linq;

namespace ObleMex.Core.Domain.Model.PushNotification
{
    /// <summary>
    /// Push payload sent when a manager confirms forced assignments.
    /// </summary>
    public class EnforcedAssignmentConfirmMessage
    {
        public List<OrderOrigin> Orders { get; set; }
        public User ModifiedBy { get; set; }   // 확정한 관리자

        /// <summary>
        /// Toast text: who confirmed, then the origins of the confirmed orders.
        /// </summary>
        public string Summary =>
            $"{ModifiedBy?.Name} 님이 강제 배정을 확정했습니다. ({Orders?.Count ?? 0}건)\n"
            + string.Join(", ", Orders?.Select(o => o.OriginName) ?? Enumerable.Empty<string>());
    }
}
