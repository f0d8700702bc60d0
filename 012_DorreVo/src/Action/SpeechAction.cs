/*
 * Speaks an alarm aloud when a linkage action runs for either a measurement point or a monitored
 * object. Both Execute overloads follow the same order: cancel queued speech, queue the alarm
 * level text, queue the localized word for alarm, then hand the alarm to AlarmReader to read its
 * body.
 */
using FenroRen.Alarm.Extend;
using FenroRen.ObjM.VM;
using FenroRen.User.Extend;
using TelsaFen.Common;
using DorreVo.jsObj;
using DorreVo.Model;
using DorreVo.Model.ParamType;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Text;

namespace DorreVo.Action
{
    /// <summary>
    /// 语音播报动作
    /// </summary>
    public class SpeechAction : LinkageCmd
    {
        public SpeechAction()
        {
            Name = "SpeechAction";//语音播报动作
            DisplayName = IsFitLanguageService.GetString("LNG_CustomKey355");
            Classification =  IsFitLanguageService.GetString("LNG_CustomKey351");
        }

        public override bool Execute(MeteVM mete)
        {
            if (mete != null && mete.AlarmInfo != null)
            {
                // Cancelling first means this alarm's announcement starts from an empty queue
                // rather than behind earlier ones.
                VoiceReader.GetReaderHandler().SpeakAsyncCancelAll();
                VoiceReader.GetReaderHandler().SpeakAsync(AlarmReader.GetAlarmLevel(mete.AlarmInfo.Model.AlarmLevel));
                VoiceReader.GetReaderHandler().SpeakAsync(IsFitLanguageService.GetString("LNG_Alarm"));
                AlarmReader.ReadAlarmBody(mete.AlarmInfo);
            }
            // True is returned whether or not anything was spoken, including when the argument or
            // its alarm is null.
            return true;
        }

        public override bool Execute(ObjMonitoredVM objvm)
        {
            if (objvm != null && objvm.AlarmInfo != null)
            {
                VoiceReader.GetReaderHandler().SpeakAsyncCancelAll();
                VoiceReader.GetReaderHandler().SpeakAsync(AlarmReader.GetAlarmLevel(objvm.AlarmInfo.Model.AlarmLevel));
                VoiceReader.GetReaderHandler().SpeakAsync(IsFitLanguageService.GetString("LNG_Alarm"));
                AlarmReader.ReadAlarmBody(objvm.AlarmInfo);
            }
            return true;
        }
    }
}
