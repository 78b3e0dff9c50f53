/*
 * Makes StringLengthAttribute reject null, which the base treats as valid. An empty string still
 * reaches the base and passes unless MinimumLength is above zero.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ObleMex.Core.Presentation.Helper
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class RequiredStringLengthAttribute : StringLengthAttribute
    {
        public RequiredStringLengthAttribute(int maximumLength)
            : base(maximumLength)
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
