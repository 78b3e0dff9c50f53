/*
 * Checkable list of unshared stores that reports whether all of them are applied and whether any
 * belongs to a monitoring partner outside a given set.
 */
using System.Collections.Generic;
using System.Linq;
using ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Presentation.Model
{
    public class UnsharedStoreCollection : CheckItemCollection<UnsharedStore>
    {
        /// <summary>
        /// True for an empty collection, since All finds no item to fail.
        /// </summary>
        public bool AllApplied => this.All(e => e.Item.IsApplied);
        public void Add(UnsharedStore store, bool @checked = false)
        {
            Add(new CheckItem<UnsharedStore>(store)
            {
                IsChecked = @checked
            });
        }

        public bool CheckIncludedOtherPartnerStore(List<long> partnerIds)
        {
            if (Count == 0) 
                return false;

            var partnerIdsInCollection = this.Select(store => store.Item.MonitoringPartnerId).Distinct();
            
            // True when at least one store's MonitoringPartnerId is missing from partnerIds;
            // stores of partners 1 and 2 checked against [1] give true.
            return !partnerIdsInCollection.All(id => partnerIds.Contains(id));
        }

        public bool CheckIncludedOtherPartnerStore(long partnerId)
        {
            return CheckIncludedOtherPartnerStore(new List<long> { partnerId });
        }
    }
}
