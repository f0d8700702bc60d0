/*
 * Holds a detection target's type, id and alarm level, and turns them into spoken text. ToString
 * starts with a localized string, adds the type's display name when the enum member has one, adds
 * the id only for TO_ID, and always ends with ")".
 */
using FenroRen.Alarm.Model;
using System.Text;


namespace DorreVo.jsObj
{
    /// <summary>
    /// 可触发告警的检测目标人
    /// </summary>

    public class JsAlarmMeteTarget
    {
        private METE_TARGET_TYPE _type;
        /// <summary>
        /// 目标数类型
        /// </summary>
        public METE_TARGET_TYPE type
        {
            get { return _type; }
            set { _type = value; }
        }

        int _id;
        /// <summary>
        /// 目标类型对应Id
        /// </summary>
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }

        ALARM_LEVEL _level;
        /// <summary>
        /// 告警级别
        /// </summary>
        public ALARM_LEVEL level
        {
            get { return _level; }
            set { _level = value; }
        }
        /// <summary>
        /// 转换为语音
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder stb = new StringBuilder();
            stb.Append(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey380"));
            // Reflection finds the enum field named by the current value and reads only its own
            // EnumDisplayName attributes.
            object[] arrays = type.GetType().GetField(type.ToString()).GetCustomAttributes(typeof(TelsaFen.Common.EnumDisplayNameAttribute), false);
            // Without that attribute neither name nor id is added, so the text is just the opening
            // plus ")".
            if (arrays.Length > 0)
            {
                string enumDisplayName = ((TelsaFen.Common.EnumDisplayNameAttribute)arrays[0]).DisplayName;
                stb.Append(enumDisplayName);
                switch (this.type)
                {
                    // Only TO_ID appends the id; with id 7 the text is the opening, the display
                    // name, then 7.
                    case METE_TARGET_TYPE.TO_ID:
                        stb.Append(id);
                        break;
                    default:
                        break;
                }

            }
            stb.Append(")");
            return stb.ToString();
       }
    }

}
