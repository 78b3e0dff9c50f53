/*
 * Makes RegularExpressionAttribute reject null, which the base treats as valid. An empty string
 * still reaches the base, which accepts it without matching the pattern.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ObleMex.Core.Presentation.Helper
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class RequiredRegularExpressionAttribute : RegularExpressionAttribute
    {
        public RequiredRegularExpressionAttribute(string pattern)
            : base(pattern)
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
