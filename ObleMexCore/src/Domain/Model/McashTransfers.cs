/*
 * Page of Mcash transfers that also carries an optional total pending amount.
 */
namespace ObleMex.Core.Domain.Model
{
    public class McashTransfers : ItemList<McashTransfer>
    {
        public double? TotalPendingAmount { get; set; }
    }
}
