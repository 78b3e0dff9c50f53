/*
 * Derives a readable title for a view to report to analytics, chosen once in the constructor.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace ObleMex.Core.Presentation.ViewModel.Message
{
    public class AnalyticsSendViewMessage
    {
        public string ViewTitle { get; private set; }

        public AnalyticsSendViewMessage(FrameworkElement view)
        {
            var t = view.GetType();
            // The order of preference is a DescriptionAttribute on the view's own type (inherit is
            // false, so base-type attributes are ignored), then a non-empty Window title, then the
            // type name.
            var attributes = (DescriptionAttribute[])t.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
            {
                ViewTitle = attributes[0].Description;
            }
            else if (view is Window && !String.IsNullOrEmpty((view as Window).Title))
            {
                ViewTitle = (view as Window).Title;
            }
            else
            {
                ViewTitle = view.GetType().Name;
            }
        }
    }
}
