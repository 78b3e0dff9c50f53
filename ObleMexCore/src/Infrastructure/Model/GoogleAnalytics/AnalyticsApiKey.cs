namespace ObleMex.Core.Infrastructure.Model.GoogleAnalytics
{
    /// <summary>
    /// GA4 Measurement Protocol keys, read from the app settings ga_api_secret and
    /// ga_measurement_id; either may be null when the setting is missing.
    /// </summary>
    public class AnalyticsApiKey
    {
        public string ApiSecret { get; }
        public string MeasurementId { get; }

        public AnalyticsApiKey(string apiSecret, string measurementId)
        {
            ApiSecret = apiSecret;
            MeasurementId = measurementId;
        }
    }
}
