/*
 * Makes RangeAttribute reject null, which the base treats as valid, so the property is both
 * required and range-checked; non-null values use the base int range.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ObleMex.Core.Presentation.Helper
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class RequiredRangeAttribute : RangeAttribute
    {
        public RequiredRangeAttribute(int minimum, int maximum)
            : base(minimum, maximum)
        {
        }

        public override bool IsValid(object value)
        {
            if (value == null)
            {
                return false;
            }

            return base.IsValid(value);
        }
    }
}
