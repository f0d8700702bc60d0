/*
 * Holds four values as public read-write properties over private fields of the same names with a
 * leading underscore, with no checks or logic in any accessor.
 */
namespace FenroRen.ObjM.JsObj
{
    //智能通道处理返回结果对象
    public class GetWorthChannelRes
    {
        private string _macid;
        /// <summary>
        /// devcount is the only numeric value and reads as zero until set, while the three string
        /// fields read as null.
        /// </summary>
        private int _devcount;
        private string _devstate;
        private string _status;

        public string macid
        {
            get { return _macid; }
            set { _macid = value; }
        }
        public int devcount
        {
            get { return _devcount; }
            set { _devcount = value; }
        }
        public string devstate
        {
            get { return _devstate; }
            set { _devstate = value; }
        }
        public string status
        {
            get { return _status; }
            set { _status = value; }
        }
    }
}
