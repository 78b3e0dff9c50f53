/*
 * Carries an exception for analytics reporting, with a fatal flag that defaults to false and
 * optional extra text.
 */
using System;

namespace ObleMex.Core.Presentation.ViewModel.Message
{
    public class AnalyticsSendExceptionMessage
    {
        public Exception Exception { get; }
        public string AdditionalInfo { get; }
        public bool IsFatal { get; }

        public AnalyticsSendExceptionMessage(Exception exception, bool isFatal = false, string additionalInfo = null)
        {
            Exception = exception;
            IsFatal = isFatal;
            AdditionalInfo = additionalInfo;
        }
    }
}
