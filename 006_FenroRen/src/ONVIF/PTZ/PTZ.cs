using System.ServiceModel;
using System.Xml.Serialization;

namespace FenroRen.ONVIF.PTZ
{
    /// <summary>
    /// ONVIF PTZ 服务契约 (http://www.onvif.org/ver20/ptz/wsdl)，只含 PTZClient 用到的操作。
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", ConfigurationName = "FenroRen.ONVIF.PTZ.PTZ")]
    public interface PTZ
    {
        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetServiceCapabilities", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Capabilities")]
        Capabilities GetServiceCapabilities();

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetNodes", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetNodesResponse GetNodes(GetNodesRequest request);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetNode", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "PTZNode")]
        PTZNode GetNode(string NodeToken);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetConfiguration", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "PTZConfiguration")]
        PTZConfiguration GetConfiguration(string PTZConfigurationToken);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetConfigurations", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetConfigurationsResponse GetConfigurations(GetConfigurationsRequest request);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/SetConfiguration", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void SetConfiguration(PTZConfiguration PTZConfiguration, bool ForcePersistence);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetConfigurationOptions", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "PTZConfigurationOptions")]
        PTZConfigurationOptions GetConfigurationOptions(string ConfigurationToken);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/SendAuxiliaryCommand", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "AuxiliaryResponse")]
        string SendAuxiliaryCommand(string ProfileToken, string AuxiliaryData);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetPresets", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetPresetsResponse GetPresets(GetPresetsRequest request);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/SetPreset", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void SetPreset(string ProfileToken, string PresetName, ref string PresetToken);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/RemovePreset", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void RemovePreset(string ProfileToken, string PresetToken);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GotoPreset", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void GotoPreset(string ProfileToken, string PresetToken, PTZSpeed Speed);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GotoHomePosition", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void GotoHomePosition(string ProfileToken, PTZSpeed Speed);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/SetHomePosition", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void SetHomePosition(string ProfileToken);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/ContinuousMove", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ContinuousMoveResponse ContinuousMove(ContinuousMoveRequest request);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/RelativeMove", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void RelativeMove(string ProfileToken, PTZVector Translation, PTZSpeed Speed);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetStatus", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "PTZStatus")]
        PTZStatus GetStatus(string ProfileToken);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/AbsoluteMove", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void AbsoluteMove(string ProfileToken, PTZVector Position, PTZSpeed Speed);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/Stop", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Stop(string ProfileToken, bool PanTilt, bool Zoom);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetPresetTours", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetPresetToursResponse GetPresetTours(GetPresetToursRequest request);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetPresetTour", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "PresetTour")]
        PresetTour GetPresetTour(string ProfileToken, string PresetTourToken);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetPresetTourOptions", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Options")]
        PTZPresetTourOptions GetPresetTourOptions(string ProfileToken, string PresetTourToken);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/CreatePresetTour", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "PresetTourToken")]
        string CreatePresetTour(string ProfileToken);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/ModifyPresetTour", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void ModifyPresetTour(string ProfileToken, PresetTour PresetTour);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/OperatePresetTour", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void OperatePresetTour(string ProfileToken, string PresetTourToken, PTZPresetTourOperation Operation);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/RemovePresetTour", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void RemovePresetTour(string ProfileToken, string PresetTourToken);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetCompatibleConfigurations", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetCompatibleConfigurationsResponse GetCompatibleConfigurations(GetCompatibleConfigurationsRequest request);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "GetNodes", WrapperNamespace = "http://www.onvif.org/ver20/ptz/wsdl", IsWrapped = true)]
    public class GetNodesRequest
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "GetNodesResponse", WrapperNamespace = "http://www.onvif.org/ver20/ptz/wsdl", IsWrapped = true)]
    public class GetNodesResponse
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", Order = 0)]
        [XmlElement("PTZNode")]
        public PTZNode[] PTZNode;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "GetConfigurations", WrapperNamespace = "http://www.onvif.org/ver20/ptz/wsdl", IsWrapped = true)]
    public class GetConfigurationsRequest
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "GetConfigurationsResponse", WrapperNamespace = "http://www.onvif.org/ver20/ptz/wsdl", IsWrapped = true)]
    public class GetConfigurationsResponse
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", Order = 0)]
        [XmlElement("PTZConfiguration")]
        public PTZConfiguration[] PTZConfiguration;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "GetPresets", WrapperNamespace = "http://www.onvif.org/ver20/ptz/wsdl", IsWrapped = true)]
    public class GetPresetsRequest
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", Order = 0)]
        public string ProfileToken;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "GetPresetsResponse", WrapperNamespace = "http://www.onvif.org/ver20/ptz/wsdl", IsWrapped = true)]
    public class GetPresetsResponse
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", Order = 0)]
        [XmlElement("Preset")]
        public PTZPreset[] Preset;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ContinuousMove", WrapperNamespace = "http://www.onvif.org/ver20/ptz/wsdl", IsWrapped = true)]
    public class ContinuousMoveRequest
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", Order = 0)]
        public string ProfileToken;

        [MessageBodyMember(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", Order = 1)]
        public PTZSpeed Velocity;

        [MessageBodyMember(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", Order = 2)]
        [XmlElement(DataType = "duration")]
        public string Timeout;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "ContinuousMoveResponse", WrapperNamespace = "http://www.onvif.org/ver20/ptz/wsdl", IsWrapped = true)]
    public class ContinuousMoveResponse
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "GetPresetTours", WrapperNamespace = "http://www.onvif.org/ver20/ptz/wsdl", IsWrapped = true)]
    public class GetPresetToursRequest
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", Order = 0)]
        public string ProfileToken;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "GetPresetToursResponse", WrapperNamespace = "http://www.onvif.org/ver20/ptz/wsdl", IsWrapped = true)]
    public class GetPresetToursResponse
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", Order = 0)]
        [XmlElement("PresetTour")]
        public PresetTour[] PresetTour;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "GetCompatibleConfigurations", WrapperNamespace = "http://www.onvif.org/ver20/ptz/wsdl", IsWrapped = true)]
    public class GetCompatibleConfigurationsRequest
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", Order = 0)]
        public string ProfileToken;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [MessageContract(WrapperName = "GetCompatibleConfigurationsResponse", WrapperNamespace = "http://www.onvif.org/ver20/ptz/wsdl", IsWrapped = true)]
    public class GetCompatibleConfigurationsResponse
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", Order = 0)]
        [XmlElement("PTZConfiguration")]
        public PTZConfiguration[] PTZConfiguration;
    }
}
