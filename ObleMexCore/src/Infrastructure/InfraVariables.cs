using System.Configuration;

namespace ObleMex.Core.Infrastructure
{
    public static class InfraVariables
    {
        /// <summary>
        /// The application key (App.config sk_api_appkey) is sent in the appKey header of every
        /// address search request.
        /// </summary>
        public static string SkApiAppkey => ConfigurationManager.AppSettings.Get("sk_api_appkey");
        public static string SkApiPoiUrl=> "https://api2.sktelecom.com/tmap/pois";
        public static string GoogleAnalytics4EventUrl => "https://www.google-analytics.com/mp/collect";
    }
}
