using System;
using System.Runtime.InteropServices;

namespace FenroRen
{
    /// <summary>
    /// 人脸抓拍比对报警（本地 SDK 告警回调消息 0x2001 的 pAlarmInfo）；只有客户端读取的字段
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct VCA_FACESNAP_MATCH_ALARM
    {
        public float fSimilarity;                           //相似度 0~1
        public VCA_FACESNAP_INFO_ALARM struSnapInfo;        //抓拍信息
        public VCA_BLACKLIST_INFO_ALARM struBlackListInfo;  //比对上的黑名单信息
        public byte byPicTransType;                         //图片数据方式 0-二进制 1-url
        public uint dwSnapPicLen;                           //抓拍大图长度
        public IntPtr pSnapPicBuffer;                       //抓拍大图
    }

    /// <summary>
    /// 抓拍人脸
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct VCA_FACESNAP_INFO_ALARM
    {
        public uint dwAbsTime;                  //抓拍时间（按位压缩的年月日时分秒）
        public VCA_DEV_INFO struDevInfo;        //前端设备
        public uint dwSnapFacePicLen;           //人脸小图长度
        public IntPtr pBuffer1;                 //人脸小图
        public byte byAgeGroup;                 //年龄段
        public byte bySex;                      //性别 1-男 2-女
        public byte byGlasses;                  //眼镜 1-戴 2-不戴
    }

    /// <summary>
    /// 前端设备
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct VCA_DEV_INFO
    {
        public byte byIvmsChannel;              //录像机上的通道号
    }

    /// <summary>
    /// 比对上的黑名单
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct VCA_BLACKLIST_INFO_ALARM
    {
        public VCA_BLACKLIST_INFO struBlackListInfo;
        public uint dwBlackListPicLen;          //黑名单图片长度
        public IntPtr pBuffer1;                 //黑名单图片
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct VCA_BLACKLIST_INFO
    {
        public VCA_HUMAN_ATTRIBUTE struAttribute;
    }

    /// <summary>
    /// 人员信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct VCA_HUMAN_ATTRIBUTE
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string byName;                   //姓名
        public byte byCertificateType;          //证件类型 0-身份证 1-警官证 2-军官证 3-护照 4-其他
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string byCertificateNumber;      //证件号
    }
}
