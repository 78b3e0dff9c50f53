/*
 * Names a MainMenu entry to act on. The static properties build one message for each of the five
 * menus. Each access creates a new instance, and Menu can still be changed after construction.
 */
using ObleMex.Core.Presentation.Model.Enums;

namespace ObleMex.Core.Presentation.ViewModel.Message
{
    public class MainMenuMessage
    {
        public MainMenu Menu { get; set; }

        public MainMenuMessage(MainMenu menu)
        {
            Menu = menu;
        }

        public static MainMenuMessage Monitoring => new MainMenuMessage(MainMenu.Monitoring);
        public static MainMenuMessage Accounting => new MainMenuMessage(MainMenu.Accounting);
        public static MainMenuMessage ExtraCharge => new MainMenuMessage(MainMenu.ExtraCharge);
        public static MainMenuMessage Management => new MainMenuMessage(MainMenu.Management);
        public static MainMenuMessage Setting => new MainMenuMessage(MainMenu.Setting);
    }
}
