/*
 * Range check over TimeSpan values given as strings. Its error message shows the bounds through
 * ToKoreanTimeFormat instead of TimeSpan's default text.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Helper
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class TimeSpanRangeAttribute : RangeAttribute
    {
        public TimeSpanRangeAttribute(string minimum, string maximum)
            : base(typeof(TimeSpan), minimum, maximum)
        {
        }

        public override string FormatErrorMessage(string name)
        {
            // The format placeholders are {0} for the member name, {1} for the minimum and {2} for
            // the maximum. If the bounds are not TimeSpan values yet, the base formatting is used.
            if (Minimum is TimeSpan minimum && Maximum is TimeSpan maximum)
            {
                return string.Format(CultureInfo.CurrentCulture, ErrorMessageString, name, minimum.ToKoreanTimeFormat(), maximum.ToKoreanTimeFormat());
            }

            return base.FormatErrorMessage(name);
        }
    }
}
