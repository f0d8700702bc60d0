/*
 * Redirect target of a data query: address, port, token and gateway id.
 */
namespace FenroRen.ObjM.JsObj
{
    /// <summary>
    /// Redirect information
    /// </summary>
    public class RedirectInfo
    {
        public string ip;
        public int port;
        public string token;
        public int gatewayId;
    }
}
