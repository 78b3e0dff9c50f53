/*
 * Message identified by a ViewModelMessageType. The static properties give ready messages for six
 * types. Each getter builds a new object, so receivers such as ManagementPartnerViewModel compare
 * Type, not references.
 */
using System;

namespace ObleMex.Core.Presentation.ViewModel.Message
{
    public class ViewModelMessage
    {
        public ViewModelMessageType Type { get; }

        public ViewModelMessage(ViewModelMessageType messageType)
        {
            Type = messageType;
        }

        public static ViewModelMessage Refresh => new ViewModelMessage(ViewModelMessageType.Refresh);
        public static ViewModelMessage ClosePopup => new ViewModelMessage(ViewModelMessageType.ClosePopup);
        public static ViewModelMessage Stop => new ViewModelMessage(ViewModelMessageType.Stop);
        public static ViewModelMessage LogOut => new ViewModelMessage(ViewModelMessageType.LogOut);
        public static ViewModelMessage Mcash => new ViewModelMessage(ViewModelMessageType.Mcash);
        public static ViewModelMessage AuthError => new ViewModelMessage(ViewModelMessageType.AuthError);
    }
}
