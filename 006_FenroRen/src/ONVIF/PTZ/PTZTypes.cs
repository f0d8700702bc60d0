using System.Xml.Serialization;

namespace FenroRen.ONVIF.PTZ
{
    // ONVIF PTZ 数据类型 (http://www.onvif.org/ver10/schema)。PTZClient 只传递这些对象，
    // 不读取其中的字段，所以这里只有类型本身；设备回复里的元素在反序列化时被忽略。

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver20/ptz/wsdl")]
    public class Capabilities
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class PTZNode
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class PTZConfiguration
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class PTZConfigurationOptions
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class PTZPreset
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class PTZSpeed
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class PTZVector
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class PTZStatus
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class PresetTour
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class PTZPresetTourOptions
    {
    }

    /// <summary>
    /// 巡航操作 (schema 的 PTZPresetTourOperation 取值)。
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum PTZPresetTourOperation
    {
        Start,
        Stop,
        Pause,
        Extended,
    }
}
