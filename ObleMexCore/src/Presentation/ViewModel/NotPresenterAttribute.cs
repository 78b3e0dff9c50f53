using System;

namespace ObleMex.Core.Presentation.ViewModel
{
    /// <summary>
    /// Marks a view model member that is not shown to its view, such as its logger.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class NotPresenterAttribute : Attribute
    {
    }
}
