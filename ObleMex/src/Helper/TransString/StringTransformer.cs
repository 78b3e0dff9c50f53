using System.Collections.Generic;

namespace ObleMex.Helper.TransString
{
    /// <summary>
    /// Base of the transforms that split a string into text tokens.
    /// </summary>
    public abstract class StringTransformer
    {
        protected abstract List<ITextToken> Convert(string originStr);
    }
}
