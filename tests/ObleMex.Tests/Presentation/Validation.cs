using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Properties;

namespace ObleMex.Tests.Presentation
{
    /// <summary>
    /// What a form shows after Validate: the first message on a field, and a rule's message as
    /// its resource reads with the arguments filled in (an attribute gives the field, then its
    /// bounds); and a day as the date pickers give it.
    /// </summary>
    internal static class Validation
    {
        public static string Message(string key, params object[] args) =>
            key == null ? null : string.Format(Resources.ResourceManager.GetString(key, Resources.Culture), args);

        public static string AttributeMessage(string key, string field, object[] bounds) =>
            Message(key, new object[] { field }.Concat(bounds).ToArray());

        public static DateTime Day(string text) => DateTime.Parse(text, CultureInfo.InvariantCulture);

        public static string FirstError(this ValidationModelBase model, string field) =>
            model.GetErrors(field)?.Cast<string>().First();

        /// <summary>
        /// Sets a property by name as the form's binding does; a read-only list is emptied instead.
        /// </summary>
        public static void Set(object model, string property, object value)
        {
            var info = model.GetType().GetProperty(property);
            if (info.CanWrite)
                info.SetValue(model, value);
            else
                ((IList)info.GetValue(model)).Clear();
        }
    }
}
