namespace TorviVex.Client
{
    /// <summary>
    /// Client of the token endpoint (oauth/token).
    /// </summary>
    public class LastMileAuthClient : ClientBase
    {
        public LastMileAuthClient(string serverUrl) : base(serverUrl)
        {
        }
    }
}
