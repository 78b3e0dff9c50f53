namespace ObleMex.Core.Infrastructure.Service.Interface
{
    /// <summary>
    /// Sends the analytics messages posted on the messenger between Initialize and Cleanup.
    /// </summary>
    public interface IAnalyticsService
    {
        /// <summary>
        /// Title of the view last reported by an AnalyticsSendViewMessage; null before the first.
        /// </summary>
        string CurrentView { get; }

        void Initialize();

        void Cleanup();
    }
}
