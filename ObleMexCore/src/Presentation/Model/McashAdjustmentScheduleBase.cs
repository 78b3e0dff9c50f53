/*
 * Base for mcash adjustment schedules. Derived classes supply the interval kind, the map of
 * available interval keys to values, and the execution-date and selection logic. The base derives
 * a one-entry default from that map and can filter the map down to chosen keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObleMex.Core.Presentation.Interface;
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Presentation.Model
{
    public abstract class McashAdjustmentScheduleBase : IMcashAdjustmentSchedule
    {
        private IDictionary<string, string> _defaults;

        public abstract McashAdjustmentInterval Interval { get; }

        public abstract IDictionary<string, string> Intervals { get; }

        public IDictionary<string, string> Defaults
        {
            get
            {
                // Built once on first read from the first entry the map enumerates, then cached,
                // so later changes to Intervals do not alter it; a null or empty map throws.
                if (_defaults == null)
                {
                    if (Intervals == null || Intervals.Count == 0)
                    {
                        throw new InvalidOperationException("Intervals must have at least one item.");
                    }

                    _defaults = new[] { Intervals.First() }.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                }

                return _defaults;
            }
        }

        /// <summary>
        /// Keeps only entries whose key appears in keys, following the order of Intervals;
        /// requested keys missing from the map are dropped.
        /// </summary>
        public IDictionary<string, string> GetList(string[] keys) =>
            Intervals.Where(x => keys.Contains(x.Key)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

        public abstract (DateTime FirstExecutesAt, DateTime LastExecutesAt) GetExecutesAt(IList list, DateTime startsAt, int n);

        public abstract string[] GetSelectedKey(IList list);
    }
}
