namespace ObleMex.Core.Domain.Model
{
    /// <summary>
    /// Login account. UserId holds the login name sent as "username" on the wire.
    /// </summary>
    public class User
    {
        public long? Id { get; set; }
        public string UserId { get; set; }    // 로그인 아이디
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
