/*
 * Message payload describing one analytics event as category, action, label and numeric value. The
 * category is given either as text or as an AnalyticsEvent that is turned into its localized
 * description.
 */
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Helper;
using System;
using System.ComponentModel;

namespace ObleMex.Core.Presentation.ViewModel.Message
{
    public class AnalyticsSendEventMessage
    {
        public string Category { get; }
        public string Action { get; }
        public string Label { get; }
        public long Value { get; }

        /// <summary>
        /// Converts the enum to its localized description and delegates to the string constructor;
        /// action and label default to null and value to 0.
        /// </summary>
        public AnalyticsSendEventMessage(AnalyticsEvent category, string action = null, string label = null, long value = 0) 
            : this(category.GetLocalizedDescription(), action, label, value)
        {
        }

        public AnalyticsSendEventMessage(string category, string action = null, string label = null, long value = 0)
        {
            Category = category;
            Action = action;
            Label = label;
            Value = value;
        }
    }
}
