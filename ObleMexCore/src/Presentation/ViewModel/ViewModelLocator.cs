/*
 * Static access point that resolves view models from the toolkit's default service provider and
 * clears every messenger registration.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;

namespace ObleMex.Core.Presentation.ViewModel
{
    public static class ViewModelLocator
    {
        /// <summary>
        /// Returns null when T is not registered with Ioc.Default.
        /// </summary>
        public static T GetInstance<T>() where T : class => Ioc.Default.GetService<T>();
        
        /// <summary>
        /// Resets the shared messenger, dropping every recipient and token registered so far.
        /// </summary>
        public static void Cleanup() => WeakReferenceMessenger.Default.Reset();
    }
}
