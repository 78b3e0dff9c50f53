/*
 * Turns a string into a single StringToken holding it unchanged, so nothing in it is split or
 * masked.
 */
using System.Collections.Generic;

#nullable disable
namespace ObleMex.Helper.TransString
{
    public class NothingConverter : StringTransformer
    {
        protected override List<ITextToken> Convert(string originStr)
        {
            return new List<ITextToken>
            {
                new StringToken(originStr)
            };
        }
    }
}
