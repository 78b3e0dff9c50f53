using System;

namespace ObleMex.Core.Domain.Model.ValueExceptions
{
    /// <summary>
    /// Reports an input value, such as a request number, that a service cannot use.
    /// </summary>
    public class ValueException : Exception
    {
    }
}
