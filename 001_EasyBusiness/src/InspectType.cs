using TelsaFen.Common;

namespace EasyBusiness
{
    /// <summary>
    /// 巡检类型，按 Id 存在用户的 XML 文件中（IntelligentQueue）
    /// </summary>
    [XmlNode("InspectTypes", "InspectType")]
    public class InspectType
    {
        [XmlAttribute]
        public int Id { get; set; }

        [XmlAttribute]
        public string Name { get; set; }
    }
}
