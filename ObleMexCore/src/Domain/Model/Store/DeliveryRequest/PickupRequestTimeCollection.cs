using System.Collections.ObjectModel;
using System.Linq;

namespace ObleMex.Core.Domain.Model.Store.DeliveryRequest
{
    /// <summary>
    /// The pickup time options a store offers.
    /// </summary>
    public class PickupRequestTimeCollection : ObservableCollection<PickupRequestTime>
    {
        /// <summary>
        /// The earliest enabled option, or null when none is enabled.
        /// </summary>
        public int? MinTime => this.Where(e => e.Enabled).Min(e => (int?)e.Time);
    }
}
