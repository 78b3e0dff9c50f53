using System;
using System.Collections;
using System.Collections.Generic;
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Presentation.Interface
{
    /// <summary>
    /// Mcash 조정 반복 주기 (매주, 매월)
    /// </summary>
    public interface IMcashAdjustmentSchedule
    {
        McashAdjustmentInterval Interval { get; }

        /// <summary>
        /// The interval options selected when the schedule is first chosen.
        /// </summary>
        IDictionary<string, string> Defaults { get; }

        IDictionary<string, string> GetList(string[] keys);

        (DateTime FirstExecutesAt, DateTime LastExecutesAt) GetExecutesAt(IList list, DateTime startsAt, int n);

        string[] GetSelectedKey(IList list);
    }
}
