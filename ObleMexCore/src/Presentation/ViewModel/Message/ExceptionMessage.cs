/*
 * Pairs an exception with extra text; unlike AnalyticsSendExceptionMessage, it has no fatal flag
 * and both arguments are required.
 */
using System;

namespace ObleMex.Core.Presentation.ViewModel.Message
{
    public class ExceptionMessage 
    {
        public Exception Exception { get; }
        public string AdditionalInfo { get; }

        public ExceptionMessage(Exception e, string additionalInfo)
        {
            Exception = e;
            AdditionalInfo = additionalInfo;
        }
    }
}
