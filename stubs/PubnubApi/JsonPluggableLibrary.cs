// Stand-in for the PubNub SDK (PubnubApi): plain local code, written from the callers in
// ObleMexCore; it connects to no server.
using Newtonsoft.Json;

namespace PubnubApi
{
    public interface IJsonPluggableLibrary
    {
        T DeserializeToObject<T>(string jsonString);
    }

    /// <summary>
    /// Decodes with Newtonsoft.Json. Text that does not decode gives the default value instead of
    /// an exception, as PubnubConnector expects.
    /// </summary>
    public class NewtonsoftJsonDotNet : IJsonPluggableLibrary
    {
        public T DeserializeToObject<T>(string jsonString)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(jsonString);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }
    }
}
