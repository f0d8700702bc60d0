/*
 * Speaks alarm details aloud through the shared voice reader. Read first announces the alarm body,
 * built from the display name tied to the alarm's id and its device name, and then announces
 * whether the alarm is cleared. A fixed table turns numeric alarm levels into localized labels.
 */
using FenroRen.Alarm.VM;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.User.Extend;
using TelsaFen.Common;
using GARNOVIA.Common;
using System.Windows;

namespace FenroRen.Alarm.Extend
{
    public static class AlarmReader
    {
        /// <summary>
        /// Filled once, when the class is first used, with localized labels indexed by level: 0 is
        /// the serious label and 4 is the warning label.
        /// </summary>
        private static string[] LevelString = {IsFitLanguageService.GetString("LNG_Serious"),IsFitLanguageService.GetString("LNG_Urgent"),
                                               IsFitLanguageService.GetString("LNG_Importance"),IsFitLanguageService.GetString("LNG_General"),
                                               IsFitLanguageService.GetString("LNG_Warning")};
        public static string GetAlarmLevel(int level)
        {
            // The level indexes the array directly, so only 0 to 4 are valid; any other value
            // throws IndexOutOfRangeException.
            return LevelString[level];
        }
        private static void ReadAlarmFlag(AlarmVM alarm)
        {
            // Only the exact string "END" counts as cleared; any other value, including null,
            // speaks the not-eliminated message.
            if (alarm.Model.AlarmFlag=="END")
            {
                VoiceReader.GetReaderHandler().SpeakAsync(IsFitLanguageService.GetString("LNG_AlarmEliminated"));
            }
            else
            {
                VoiceReader.GetReaderHandler().SpeakAsync(IsFitLanguageService.GetString("LNG_AlarmNotEliminated"));
            }
        }
        /// <summary>
        /// 读取告警文字
        /// </summary>
        /// <param name="alarm"></param>
        public static void Read(this AlarmVM alarm)
        {
            // The body must come first because ReadAlarmBody starts with SpeakAsyncCancelAll;
            // reading the flag first would let that call cancel the flag announcement.
            ReadAlarmBody(alarm);
            ReadAlarmFlag(alarm);
        }
        public static void ReadAlarmBody(AlarmVM alarm)
        {
            VoiceReader.GetReaderHandler().SpeakAsyncCancelAll();
            // The numeric alarm id is cast to the MESSAGE enum and its display attribute supplies
            // the spoken alarm name; if that name is empty, no body is spoken but Read still
            // speaks the flag.
            var errId = (MESSAGE)alarm.Model.Id;
            var str = ReflexHelper.GetEnumAttributeDisplayName(errId);
            if (!string.IsNullOrEmpty(str))
            { 

                // The spoken sentence is "device {0} raised a {1} alarm", with the object's name
                // and the alarm display name.
                var speakAlarmWords = string.Format("设备{0}发生{1}告警", alarm.ObjVM.Name, str);

                VoiceReader.GetReaderHandler().SpeakAsync(speakAlarmWords);
            }
        }
    }
}
