/*
 * Maps the remember-password flag to XML attributes. Id is a constant with no setter, so every
 * instance carries the same identifier.
 */
using TelsaFen.Common;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 是否记住密码（用户XML文件中只有一条，每次保存覆盖）
    /// </summary>
    [XmlNode("IsFitRememberLogin", "RememberLogin")]
    public class RememberLogin
    {
        /// <summary>
        /// 1 为记住密码
        /// </summary>
        [XmlAttribute]
        public int IsRemember { get; set; }

        [XmlAttribute]
        public string Id
        {
            get { return "RememberLogin"; }
        }
    }
}
