/*
 * Holds one face-comparison alarm for display. Device, channel, person, attribute and image values
 * are plain settable properties. AlarmTime, AlarmTimeStamp, Similarity and byPicTransType are
 * computed from the wrapped VCA_FACESNAP_MATCH_ALARM in AiFaceAlarm on every read.
 * FaceAlarmManager.Instance supplies the timestamp-to-date conversion. AiFaceAlarm therefore has
 * to be assigned before any of those computed getters are read.
 */
using EasyBusiness;
using EasyPicMap.Manager;
using FenroRen;
using FenroRen.ObjM.VM;
using IsFitDomain;
using System.Windows.Media.Imaging;

namespace EasyPicMap.Model
{
    /// <summary>
    /// 人脸报警对象
    /// </summary>
    public class FaceAlarm
    {
        private string _PicInfo;

        private BitmapImage _PicInfoImage;

        /// <summary>
        /// 警报ID
        /// </summary>
        public string AlarmId
        {
            get;
            set;
        }

        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceId
        {
            get;
            set;
        }

        /// <summary>
        /// 抓拍通道号
        /// </summary>
        public int Channel
        {
            get;
            set;
        }

        /// <summary>
        /// 对应的实时预览对象实体
        /// </summary>
        public ObjMonitoredVM ObjVm
        {
            get;
            set;
        }

        /// <summary>
        /// 报警的句柄
        /// </summary>
        public int DEVHANDLE
        {
            get;
            set;
        }

        private string _DeviceName;

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get
            {
                return _DeviceName;
            }
            set
            {
                _DeviceName = value;
            }
        }

        /// <summary>
        /// 告警描述
        /// </summary>
        public string AlarmDesc
        {
            get;
            set;
        }

        /// <summary>
        /// Passes through AiFaceAlarm.byPicTransType. The trailing note says 0 means the picture
        /// arrives as binary data and 1 means it arrives as a URL.
        /// </summary>
        private byte byPicTransType //图片数据方式 0-二进制 1-url
        {
            get
            {
                return AiFaceAlarm.byPicTransType;
            }
        }

        /// <summary>
        /// 图片路径
        /// </summary>
        public string PicInfo { get; set; }
        /// <summary>
        /// 图片路径
        /// </summary>
        public string PicInfoBlack { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        public string PicInfoFace { get; set; }

        /// <summary>
        /// 图片DI
        /// </summary>
        public BitmapImage PicInfoImage { get; set; }

        /// <summary>
        /// 图片DI
        /// </summary>
        public BitmapImage PicInfoBlackImage { get; set; }

        /// <summary>
        /// 图片DI
        /// </summary>
        public BitmapImage PicInfoFaceImage { get; set; }

        private string _alarmTime;

        /// <summary>
        /// 报警触发时间
        /// </summary>
        public string AlarmTime
        {
            get
            {
                // The absolute capture time is taken from the snapshot info inside AiFaceAlarm,
                // not from the setter's value. That value goes through
                // FaceAlarmManager.Instance.FromUnixTime, and the resulting date is formatted with
                // the 24-hour "HH" pattern. Any time-zone handling happens inside that conversion
                // method.
                long timeStamp = AiFaceAlarm.struSnapInfo.dwAbsTime;
                return FaceAlarmManager.Instance.FromUnixTime(timeStamp).ToString("yyyy-MM-dd HH:mm:ss");
            }
            set
            {
                _alarmTime = value;
            }
        }

        private long _AlarmTimeStamp;
        public long AlarmTimeStamp
        {
            get
            {
                // Returns the same dwAbsTime value used by AlarmTime, so the two properties always
                // describe the same moment. This form is the raw number, which suits sorting or
                // comparing alarms.
                long timeStamp = AiFaceAlarm.struSnapInfo.dwAbsTime;
                return timeStamp;
            }
            set
            {
                _AlarmTimeStamp = value;
            }
        }

        private string _PersonName;

        /// <summary>
        /// 人员姓名
        /// </summary>
        public string PersonName
        {
            get
            {
                return _PersonName;
            }
            set
            {
                _PersonName = value;
            }
        }

        private string _IdentityNo;

        /// <summary>
        /// 身份证号
        /// </summary>
        public string IdentityNo
        {
            get
            {
                return _IdentityNo;
            }
            set
            {
                _IdentityNo = value;
            }
        }

        private string _Similarity;

        /// <summary>
        /// 相似度
        /// </summary>
        public string Similarity
        {
            get
            {
                // fSimilarity is treated as a fraction and scaled to a percentage, for example 0.9
                // becomes 90 and is shown as "90%". ToString() takes no format or culture here, so
                // any decimal places and the decimal separator depend on the runtime value and the
                // current culture.
                return (AiFaceAlarm.fSimilarity * 100).ToString()+"%";
            }
            set
            {
                _Similarity = value;
            }
        }

        private string _byAgeGroup;

        /// <summary>
        /// 年龄段
        /// </summary>
        public string ByAgeGroup
        {
            get
            {
                return _byAgeGroup;
            }
            set
            {
                _byAgeGroup = value;
            }
        }

        private string _bySex;

        /// <summary>
        /// 性别
        /// </summary>
        public string BySex
        {
            get
            {
                return _bySex;
            }
            set
            {
                _bySex = value;
            }
        }

        private string _byEyeClass;

        /// <summary>
        /// 眼镜
        /// </summary>
        public string ByEyeClass
        {
            get
            {
                return _byEyeClass;
            }
            set
            {
                _byEyeClass = value;
            }
        }

        /// <summary>
        /// 人脸对比对象
        /// </summary>
        public VCA_FACESNAP_MATCH_ALARM AiFaceAlarm
        {
            // The device's face-match alarm record that this object wraps. Changing or replacing
            // it immediately changes what AlarmTime, AlarmTimeStamp, Similarity and byPicTransType
            // return, because those getters re-read it on every access.
            get;
            set;
        }
    }
}
