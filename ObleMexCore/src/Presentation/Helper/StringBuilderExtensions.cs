/*
 * Adds conditional AppendLine overloads that return the builder, so a line or a blank line can be
 * added inside a fluent chain.
 */
using System;
using System.Text;

namespace ObleMex.Core.Presentation.Helper
{
    public static class StringBuilderExtensions
    {
        public static StringBuilder AppendLineIf(this StringBuilder builder, Func<bool> condition, string text)
        {
            if (builder == null)
            {
                throw new ArgumentNullException(nameof(builder));
            }

            // The condition runs only at this point, at append time; a null condition appends
            // nothing instead of failing.
            if (condition != null && condition())
            {
                builder.AppendLine(text);
            }

            return builder;
        }

        public static StringBuilder AppendLineIf(this StringBuilder builder, Func<bool> condition)
        {
            if (builder == null)
            {
                throw new ArgumentNullException(nameof(builder));
            }

            if (condition != null && condition())
            {
                builder.AppendLine();
            }

            return builder;
        }
    }
}
