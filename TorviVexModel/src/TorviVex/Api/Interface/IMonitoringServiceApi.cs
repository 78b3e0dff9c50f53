using System.Collections.Generic;
using System.Threading.Tasks;
using TorviVex.Model.MonitoringService;

namespace TorviVex.Api.Interface
{
    /// <summary>
    /// Reads order events for monitoring.
    /// </summary>
    public interface IMonitoringServiceApi
    {
        /// <summary>
        /// An order can be looked up by its id, tracking number or ralnolinOrderNumber; page and
        /// size are nullable and optional.
        /// </summary>
        Task<List<MonitoringServiceOrderEventRes>> FindOrderEventsAsync(long? orderId, string orderTrackingNumber, string ralnolinOrderNumber, string type, int? page, int? size);
    }
}
