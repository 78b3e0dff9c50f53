/*
 * Plays two alert sounds: one for new orders, one for Mcash.
 */
namespace ObleMex.Core.Presentation.Service.Interface
{
    public interface ISoundService
    {
        void PlayNewOrderSound();
        void PlayMcashSound();
    }
}
