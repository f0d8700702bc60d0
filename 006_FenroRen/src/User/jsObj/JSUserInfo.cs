/*
 * Holds a login user's details. ToString returns action, so wherever the object is shown as text,
 * its action name appears.
 */
namespace FenroRen.User.jsObj
{
    /// <summary>
    /// 登录用户；作为推送通道连上时发送的消息，action 为其方法名
    /// </summary>
    public class JSUserInfo
    {
        public string action { get; set; }

        public string userId { get; set; }

        public string userName { get; set; }

        public string paswd { get; set; }

        public string userData { get; set; }

        public override string ToString()
        {
            return action;
        }
    }
}
