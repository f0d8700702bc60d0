/*
 * Carries a user name, password, IP address and port as plain settable values.
 */
namespace IsFitDomain.Model
{
    public class UserLoginParam 
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string IP { get; set; }
        public int Port { get; set; }
    }
}
