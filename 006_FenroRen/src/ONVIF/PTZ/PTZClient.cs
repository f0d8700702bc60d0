using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Security.Permissions;
using System.ServiceModel;

namespace FenroRen.ONVIF.PTZ
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class PTZClient : System.ServiceModel.ClientBase<FenroRen.ONVIF.PTZ.PTZ>, FenroRen.ONVIF.PTZ.PTZ
    {

        public PTZClient()
        {
        }

        public PTZClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public PTZClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public PTZClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public PTZClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public FenroRen.ONVIF.PTZ.Capabilities GetServiceCapabilities()
        {
            return base.Channel.GetServiceCapabilities();
        }

        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FenroRen.ONVIF.PTZ.GetNodesResponse FenroRen.ONVIF.PTZ.PTZ.GetNodes(FenroRen.ONVIF.PTZ.GetNodesRequest request)
        {
            return base.Channel.GetNodes(request);
        }

        public FenroRen.ONVIF.PTZ.PTZNode[] GetNodes()
        {
            FenroRen.ONVIF.PTZ.GetNodesRequest inValue = new FenroRen.ONVIF.PTZ.GetNodesRequest();
            FenroRen.ONVIF.PTZ.GetNodesResponse retVal = ((FenroRen.ONVIF.PTZ.PTZ)(this)).GetNodes(inValue);
            return retVal.PTZNode;
        }

        public FenroRen.ONVIF.PTZ.PTZNode GetNode(string NodeToken)
        {
            return base.Channel.GetNode(NodeToken);
        }

        public FenroRen.ONVIF.PTZ.PTZConfiguration GetConfiguration(string PTZConfigurationToken)
        {
            return base.Channel.GetConfiguration(PTZConfigurationToken);
        }

        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FenroRen.ONVIF.PTZ.GetConfigurationsResponse FenroRen.ONVIF.PTZ.PTZ.GetConfigurations(FenroRen.ONVIF.PTZ.GetConfigurationsRequest request)
        {
            return base.Channel.GetConfigurations(request);
        }

        public FenroRen.ONVIF.PTZ.PTZConfiguration[] GetConfigurations()
        {
            FenroRen.ONVIF.PTZ.GetConfigurationsRequest inValue = new FenroRen.ONVIF.PTZ.GetConfigurationsRequest();
            FenroRen.ONVIF.PTZ.GetConfigurationsResponse retVal = ((FenroRen.ONVIF.PTZ.PTZ)(this)).GetConfigurations(inValue);
            return retVal.PTZConfiguration;
        }

        public void SetConfiguration(FenroRen.ONVIF.PTZ.PTZConfiguration PTZConfiguration, bool ForcePersistence)
        {
            base.Channel.SetConfiguration(PTZConfiguration, ForcePersistence);
        }

        public FenroRen.ONVIF.PTZ.PTZConfigurationOptions GetConfigurationOptions(string ConfigurationToken)
        {
            return base.Channel.GetConfigurationOptions(ConfigurationToken);
        }

        public string SendAuxiliaryCommand(string ProfileToken, string AuxiliaryData)
        {
            return base.Channel.SendAuxiliaryCommand(ProfileToken, AuxiliaryData);
        }

        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FenroRen.ONVIF.PTZ.GetPresetsResponse FenroRen.ONVIF.PTZ.PTZ.GetPresets(FenroRen.ONVIF.PTZ.GetPresetsRequest request)
        {
            return base.Channel.GetPresets(request);
        }

        public FenroRen.ONVIF.PTZ.PTZPreset[] GetPresets(string ProfileToken)
        {
            FenroRen.ONVIF.PTZ.GetPresetsRequest inValue = new FenroRen.ONVIF.PTZ.GetPresetsRequest();
            inValue.ProfileToken = ProfileToken;
            FenroRen.ONVIF.PTZ.GetPresetsResponse retVal = ((FenroRen.ONVIF.PTZ.PTZ)(this)).GetPresets(inValue);
            return retVal.Preset;
        }

        public void SetPreset(string ProfileToken, string PresetName, ref string PresetToken)
        {
            base.Channel.SetPreset(ProfileToken, PresetName, ref PresetToken);
        }

        public void RemovePreset(string ProfileToken, string PresetToken)
        {
            base.Channel.RemovePreset(ProfileToken, PresetToken);
        }

        public void GotoPreset(string ProfileToken, string PresetToken, FenroRen.ONVIF.PTZ.PTZSpeed Speed)
        {
            base.Channel.GotoPreset(ProfileToken, PresetToken, Speed);
        }

        public void GotoHomePosition(string ProfileToken, FenroRen.ONVIF.PTZ.PTZSpeed Speed)
        {
            base.Channel.GotoHomePosition(ProfileToken, Speed);
        }

        public void SetHomePosition(string ProfileToken)
        {
            base.Channel.SetHomePosition(ProfileToken);
        }

        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FenroRen.ONVIF.PTZ.ContinuousMoveResponse FenroRen.ONVIF.PTZ.PTZ.ContinuousMove(FenroRen.ONVIF.PTZ.ContinuousMoveRequest request)
        {
            return base.Channel.ContinuousMove(request);
        }

        public void ContinuousMove(string ProfileToken, FenroRen.ONVIF.PTZ.PTZSpeed Velocity, string Timeout)
        {
            FenroRen.ONVIF.PTZ.ContinuousMoveRequest inValue = new FenroRen.ONVIF.PTZ.ContinuousMoveRequest();
            inValue.ProfileToken = ProfileToken;
            inValue.Velocity = Velocity;
            inValue.Timeout = Timeout;
            FenroRen.ONVIF.PTZ.ContinuousMoveResponse retVal = ((FenroRen.ONVIF.PTZ.PTZ)(this)).ContinuousMove(inValue);
        }

        public void RelativeMove(string ProfileToken, FenroRen.ONVIF.PTZ.PTZVector Translation, FenroRen.ONVIF.PTZ.PTZSpeed Speed)
        {
            base.Channel.RelativeMove(ProfileToken, Translation, Speed);
        }

        public FenroRen.ONVIF.PTZ.PTZStatus GetStatus(string ProfileToken)
        {
            return base.Channel.GetStatus(ProfileToken);
        }

        public void AbsoluteMove(string ProfileToken, FenroRen.ONVIF.PTZ.PTZVector Position, FenroRen.ONVIF.PTZ.PTZSpeed Speed)
        {
            base.Channel.AbsoluteMove(ProfileToken, Position, Speed);
        }

        public void Stop(string ProfileToken, bool PanTilt, bool Zoom)
        {
            base.Channel.Stop(ProfileToken, PanTilt, Zoom);
        }

        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FenroRen.ONVIF.PTZ.GetPresetToursResponse FenroRen.ONVIF.PTZ.PTZ.GetPresetTours(FenroRen.ONVIF.PTZ.GetPresetToursRequest request)
        {
            return base.Channel.GetPresetTours(request);
        }

        public FenroRen.ONVIF.PTZ.PresetTour[] GetPresetTours(string ProfileToken)
        {
            FenroRen.ONVIF.PTZ.GetPresetToursRequest inValue = new FenroRen.ONVIF.PTZ.GetPresetToursRequest();
            inValue.ProfileToken = ProfileToken;
            FenroRen.ONVIF.PTZ.GetPresetToursResponse retVal = ((FenroRen.ONVIF.PTZ.PTZ)(this)).GetPresetTours(inValue);
            return retVal.PresetTour;
        }

        public FenroRen.ONVIF.PTZ.PresetTour GetPresetTour(string ProfileToken, string PresetTourToken)
        {
            return base.Channel.GetPresetTour(ProfileToken, PresetTourToken);
        }

        public FenroRen.ONVIF.PTZ.PTZPresetTourOptions GetPresetTourOptions(string ProfileToken, string PresetTourToken)
        {
            return base.Channel.GetPresetTourOptions(ProfileToken, PresetTourToken);
        }

        public string CreatePresetTour(string ProfileToken)
        {
            return base.Channel.CreatePresetTour(ProfileToken);
        }

        public void ModifyPresetTour(string ProfileToken, FenroRen.ONVIF.PTZ.PresetTour PresetTour)
        {
            base.Channel.ModifyPresetTour(ProfileToken, PresetTour);
        }

        public void OperatePresetTour(string ProfileToken, string PresetTourToken, FenroRen.ONVIF.PTZ.PTZPresetTourOperation Operation)
        {
            base.Channel.OperatePresetTour(ProfileToken, PresetTourToken, Operation);
        }

        public void RemovePresetTour(string ProfileToken, string PresetTourToken)
        {
            base.Channel.RemovePresetTour(ProfileToken, PresetTourToken);
        }

        [System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        FenroRen.ONVIF.PTZ.GetCompatibleConfigurationsResponse FenroRen.ONVIF.PTZ.PTZ.GetCompatibleConfigurations(FenroRen.ONVIF.PTZ.GetCompatibleConfigurationsRequest request)
        {
            return base.Channel.GetCompatibleConfigurations(request);
        }

        public FenroRen.ONVIF.PTZ.PTZConfiguration[] GetCompatibleConfigurations(string ProfileToken)
        {
            FenroRen.ONVIF.PTZ.GetCompatibleConfigurationsRequest inValue = new FenroRen.ONVIF.PTZ.GetCompatibleConfigurationsRequest();
            inValue.ProfileToken = ProfileToken;
            FenroRen.ONVIF.PTZ.GetCompatibleConfigurationsResponse retVal = ((FenroRen.ONVIF.PTZ.PTZ)(this)).GetCompatibleConfigurations(inValue);
            return retVal.PTZConfiguration;
        }
    }
}
