/*
 * Tracks which partners, out of a list fixed at construction, are selected for monitoring.
 * SelectedMonitoringPartners is an observable collection, so views bound to it see Initialize and
 * SelectPartners replace its contents. When multi-partner monitoring is off, Initialize leaves the
 * selection untouched and GetSelectedPartnerIds returns null rather than an empty sequence.
 * Selection is matched by UserId, but ids are read back as PartnerId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;

namespace ObleMex.Core.Domain.Model
{
    public class MultiPartnerMonitoringFilter
    {
        public IList<PartnerInfo> MultiPartners { get; }
        public ObservableCollection<PartnerInfo> SelectedMonitoringPartners { get; private set; }
        public bool IsUsedMultiPartnerMonitoring { get; }

        public MultiPartnerMonitoringFilter(
            IList<PartnerInfo> multiPartners,
            bool isUsedMultiPartnerMonitoring,
            MultiPartnerInitializationMode initializationMode
        )
        {
            MultiPartners = multiPartners;
            IsUsedMultiPartnerMonitoring = isUsedMultiPartnerMonitoring;
            SelectedMonitoringPartners = new ObservableCollection<PartnerInfo>();

            Initialize(initializationMode);
        }

        public IEnumerable<long> GetSelectedPartnerIds()
        {
            if (!IsUsedMultiPartnerMonitoring)
            {
                // Null rather than empty means the feature is off.
                return null;
            }

            // The Select is deferred, so later changes to the selection appear when the result is
            // enumerated.
            return SelectedMonitoringPartners.Select(e => e.PartnerId);
        }

        /// <summary>
        /// Matches partners by UserId, keeps the order of MultiPartners, and ignores ids with no
        /// match. It runs whether or not the feature is enabled.
        /// </summary>
        public void SelectPartners(IList<long> partnerUserIds)
        {
            SelectedMonitoringPartners.Clear();
            foreach (var partner in MultiPartners.Where(p => partnerUserIds.Contains(p.UserId)))
            {
                SelectedMonitoringPartners.Add(partner);
            }
        }

        public void Initialize(MultiPartnerInitializationMode initializationMode)
        {
            if (!IsUsedMultiPartnerMonitoring)
            {
                return;
            }

            // The selection is cleared only when the feature is on.
            SelectedMonitoringPartners.Clear();

            // Any mode other than these two leaves the selection empty. FirstSelected on an empty
            // or null list also selects nothing.
            switch (initializationMode)
            {
                case MultiPartnerInitializationMode.AllSelected:
                {
                    MultiPartners?.ForEach(e => SelectedMonitoringPartners.Add(e));
                    break;
                }
                case MultiPartnerInitializationMode.FirstSelected:
                {
                    if (MultiPartners?.Any() == true)
                    {
                        SelectedMonitoringPartners.Add(MultiPartners.First());
                    }
                    break;
                }
            }
        }
    }
}
