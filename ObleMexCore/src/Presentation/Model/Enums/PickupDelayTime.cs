/*
 * Each MinuteN member's value is N; None (-1) and Impossible (999) fall outside that 10 to 90
 * range.
 */
namespace ObleMex.Core.Presentation.Model.Enums
{
    public enum PickupDelayTime
    {
        None = -1,
        Minute10 = 10,
        Minute15 = 15,
        Minute20 = 20,
        Minute25 = 25,
        Minute30 = 30,
        Minute35 = 35,
        Minute40 = 40,
        Minute50 = 50,
        Minute60 = 60,
        Minute70 = 70,
        Minute80 = 80,
        Minute90 = 90,
        Impossible = 999
    }
}
