namespace TorviVex.Client
{
    /// <summary>
    /// Client of the manager API (/api/manager/...).
    /// </summary>
    public class LastMileClient : ClientBase
    {
        public LastMileClient(string serverUrl) : base(serverUrl)
        {
        }
    }
}
