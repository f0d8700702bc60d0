/*
 * Turns face-match alarm callbacks from a device SDK into FaceAlarm records for the UI, and loads
 * their pictures over HTTP. GetGenerateFaceAlarmHK filters each callback by message code and
 * passes matching ones to DealFaceAlarmHK. DealFaceAlarmHK copies the unmanaged alarm struct,
 * resolves the device (or NVR channel) object through the ObjCfgManager caches and hands the
 * record to AlarmDataTrigger. AlarmDataTrigger runs on the WPF dispatcher, fetches images through
 * the static URL-keyed caches, inserts into two observable lists, raises the scroll and push
 * events and trims the lists. The remaining members are helpers: picture loaders with Basic
 * authentication, a packed-date decoder, DataGrid scrolling and a double-click handler that moves
 * an element into an OpenVideo window.
 */
using EasyPicMap.Model;
using EasyPicMap.Windows;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using TelsaFen.Common;
using ICSharpCode.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace EasyPicMap.Manager
{
    /// <summary>
    /// Shared alarm hub whose lists and events are used by the UI through Instance; the static
    /// image caches and OpenVideoCache are shared by every instance.
    /// </summary>
    public class FaceAlarmManager : IsFitDomain.Common.ObservableObject
    {
        /// <summary>
        /// Row limit for both alarm lists, read from PropertyService once at type initialisation
        /// with a default of 50. AlarmDataTrigger trims a list while its count is at or above this
        /// value. Nothing in this class writes it again.
        /// </summary>
        static int LocalClient_FaceAlarmListRows = PropertyService.Get<int>("LocalClient_FaceAlarmListRows", 50);
        private static FaceAlarmManager _Instance;
        public static FaceAlarmManager Instance
        {
            get
            {
                // Created on the first read of Instance, which also starts the polling timer
                // through the constructor.
                if (_Instance == null)
                {
                    _Instance = new FaceAlarmManager();
                }
                return _Instance;
            }
        }
        /// <summary>
        /// Every construction, including the one made by Instance, creates and starts its own
        /// 3-second timer through InitFunc.
        /// </summary>
        public FaceAlarmManager()
        {
            InitFunc();
        }
        /// <summary>
        /// Static, so the flag is shared by all instances. AlarmDataTrigger reads it only to decide
        /// whether latestAlarmEvent is raised for comparison alarms.
        /// </summary>
        static bool _EnablePushAlarm = true;
        /// <summary>
        /// 实时获取图像事件
        /// </summary>
        public bool EnablePushAlarm { get { return _EnablePushAlarm; } set { _EnablePushAlarm = value; } }
        /// <summary>
        /// Raised with the FaceAlarm as sender and null event args, only for alarms that carry a
        /// black-list picture and only while EnablePushAlarm is true.
        /// </summary>
        public event EventHandler latestAlarmEvent;
        /// <summary>
        /// AlarmList UI 滚动条触发方法
        /// </summary>
        public event EventHandler AlarmListScrollEventReg;
        /// <summary>
        /// AlarmListCompari UI 滚动条触发方法
        /// </summary>
        public event EventHandler AlarmListScrollEventCompar;
        /// <summary>
        /// 获取报警信息列表
        /// </summary>
        private ObservableCollection<FaceAlarm> _listFaceAlarm = new ObservableCollection<FaceAlarm>();
        /// <summary>
        /// 获取报警信息列表
        /// </summary>
        public ObservableCollection<FaceAlarm> listFaceAlarm
        {
            get
            {
                // The setter accepts null, so the getter swaps a null field for a new empty
                // collection before returning it.
                if (_listFaceAlarm == null)
                {
                    _listFaceAlarm = new ObservableCollection<FaceAlarm>();
                }
                // Change notification is raised on every read as well as on every write.
                this.RaisePropertyChanged("listFaceAlarm");
                return _listFaceAlarm;
            }
            set
            {
                // Replacing the collection makes later AlarmDataTrigger calls insert into the new
                // instance, and the notification rebinds the UI to it.
                _listFaceAlarm = value;
                this.RaisePropertyChanged("listFaceAlarm");
            }
        }
        /// <summary>
        /// 对比报警信息列表
        /// </summary>
        private ObservableCollection<FaceAlarm> _listFaceAlarmCompari = new ObservableCollection<FaceAlarm>();
        /// <summary>
        /// 对比报警信息列表
        /// </summary>
        public ObservableCollection<FaceAlarm> listFaceAlarmCompari
        {
            get
            {
                // Same null replacement as listFaceAlarm, so callers never receive null.
                if (_listFaceAlarmCompari == null)
                {
                    _listFaceAlarmCompari = new ObservableCollection<FaceAlarm>();
                }
                this.RaisePropertyChanged("listFaceAlarmCompari");
                return _listFaceAlarmCompari;
            }
            set
            {
                _listFaceAlarmCompari = value;
                this.RaisePropertyChanged("listFaceAlarmCompari");
            }
        }

        System.Windows.Controls.Button bt = new System.Windows.Controls.Button();
        System.Windows.Controls.Button bt1 = new System.Windows.Controls.Button();

        /// <summary>
        /// 创建轮询Timer
        /// </summary>
        System.Timers.Timer timer;
        /// <summary>
        /// 初始化并启动轮询Timer。
        /// </summary>
        public void InitFunc()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread every 3000 ms, so
            // timer_Tick never runs on the UI thread.
            timer = new System.Timers.Timer();
            timer.Interval = 3000;
            timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Tick);
            timer.Start();
        }

        void timer_Tick(object sender, EventArgs e)
        {
        }

        int devid = 155;
        int collectCnt = 100;
        /// <summary>
        /// 响应人脸比对设备事件
        /// </summary>
        /// <param name="DEVHANDLE"></param>
        /// <param name="retMESSAGE"></param>
        /// <param name="pAlarmInfo"></param>
        /// <param name="dwBufLen"></param>
        /// <param name="pUser"></param>
        public void GetGenerateFaceAlarmHK(int DEVHANDLE, int retMESSAGE, IntPtr pAlarmInfo, int dwBufLen, IntPtr pUser)
        {
            // A zero or negative buffer length is only logged. With data present, message code 0
            // is ignored and only code 0x2001 reaches DealFaceAlarmHK. Any other code falls out of
            // the switch without action.
            if (dwBufLen > 0)
            {
                switch (retMESSAGE)
                {
                    case 0:
                        break;
                    case 0x2001:
                        // The message code is passed on as its decimal string; DealFaceAlarmHK
                        // does not read that parameter.
                        DealFaceAlarmHK(DEVHANDLE, pAlarmInfo, retMESSAGE.ToString());
                        return;
                }
            }
            else
            {
                LogHelper.Info(this, "DEVHANDLE:" + DEVHANDLE.ToString() + "NodataRes;");
            }
        }

        /// <summary>
        /// 处理人脸抓拍比对信息
        /// </summary>
        /// <param name="DEVHANDLE"></param>
        /// <param name="pAlarmInfo"></param>
        /// <param name="AlaryType"></param>
        public void DealFaceAlarmHK(int DEVHANDLE, IntPtr pAlarmInfo, string AlaryType)
        {
            // Maps the SDK login handle to the configured device id. The value "-1" means no
            // mapping exists, and the alarm is dropped without a log entry.
            string Devid = ObjCfgManager.Instance.GetSdkIdMapId(DEVHANDLE);
            if (Devid != "-1")
            {
                // FirstOrDefault on a dictionary yields a default KeyValuePair whose Value is null
                // when the key is absent. An unknown gateway therefore drops the alarm here, and
                // the entry itself is used only as a presence check.
                JsGatewayInfoForDevlogin gateWayAif = ObjCfgManager.Instance.GatewayInfoCache.Where(i => i.Key == Devid).FirstOrDefault().Value;
                if (gateWayAif != null)
                {
                    FaceAlarm fa = new FaceAlarm();
                    // Copies the fixed-size struct out of the callback buffer. Picture pointers
                    // inside it still refer to unmanaged memory, so every buffer is copied into
                    // strings below, before this method returns.
                    FenroRen.VCA_FACESNAP_MATCH_ALARM m_struFaceMatchAlarm = (FenroRen.VCA_FACESNAP_MATCH_ALARM)Marshal.PtrToStructure(
                          (IntPtr)(pAlarmInfo), typeof(FenroRen.VCA_FACESNAP_MATCH_ALARM));

                    // The whole struct is kept on the alarm because GetPic, GetPicTmp and
                    // GetPicTmpBlack later read byPicTransType and other fields from it.
                    fa.AiFaceAlarm = m_struFaceMatchAlarm;
                    fa.DEVHANDLE = DEVHANDLE;
                    // Channel number reported with the snapshot. A value above 0 on an NVR device
                    // selects the channel lookup further down.
                    int NVRChannel = m_struFaceMatchAlarm.struSnapInfo.struDevInfo.byIvmsChannel;
                    fa.DeviceId = Devid;
                    fa.Channel = NVRChannel;
                    // A value of 0 marks binary data, as the existing comment says; any other
                    // value marks URL text. Both branches decode the bytes into a string with
                    // IntprToString, and GetPicTmp later downloads PicInfoFace as a URL.
                    if (m_struFaceMatchAlarm.byPicTransType == 0)//二进制数据
                    {
                        // Lengths are unsigned in the struct and cast to int. A length of 0 yields
                        // an empty string, and the pointer is not read.
                        string strRealTimePicInfo = IntprToString(m_struFaceMatchAlarm.pSnapPicBuffer, (int)m_struFaceMatchAlarm.dwSnapPicLen);
                        fa.PicInfo = strRealTimePicInfo;


                        //实时人脸抓拍图片
                        string strRealTimeFacePicInfo = IntprToString(m_struFaceMatchAlarm.struSnapInfo.pBuffer1, (int)m_struFaceMatchAlarm.struSnapInfo.dwSnapFacePicLen);
                        fa.PicInfoFace = strRealTimeFacePicInfo;
                    }
                    else//URL数据
                    {
                        //IP抓拍图片URL
                        string strSnapPicURLLen = IntprToString(m_struFaceMatchAlarm.pSnapPicBuffer, (int)m_struFaceMatchAlarm.dwSnapPicLen);
                        fa.PicInfo = strSnapPicURLLen;

                        //IP抓拍人脸图片URL
                        string strSnapPicFaceURLLen = IntprToString(m_struFaceMatchAlarm.struSnapInfo.pBuffer1, (int)m_struFaceMatchAlarm.struSnapInfo.dwSnapFacePicLen);
                        fa.PicInfoFace = strSnapPicFaceURLLen;
                    }
                    //黑名单图片
                    uint blackPicLen = m_struFaceMatchAlarm.struBlackListInfo.dwBlackListPicLen;
                    // PicInfoBlack is filled only when the black-list picture has a length. Left
                    // empty, it keeps the alarm out of the comparison list and skips the name and
                    // certificate fields below.
                    if (blackPicLen > 0)
                    {
                        string strBlackListPicInfo = IntprToString(m_struFaceMatchAlarm.struBlackListInfo.pBuffer1, (int)blackPicLen);
                        fa.PicInfoBlack = strBlackListPicInfo;
                    }
                    //抓拍人脸属性
                    fa.ByAgeGroup = ConvertByAgeGroup(m_struFaceMatchAlarm.struSnapInfo.byAgeGroup);

                    // A sex code of 1 maps to the male text and 2 to the female text. Any other
                    // code, such as 0, maps to the unknown text.
                    fa.BySex = m_struFaceMatchAlarm.struSnapInfo.bySex == 1 ? TelsaFen.Common.IsFitLanguageService.GetString("LNG_Male") :
                        m_struFaceMatchAlarm.struSnapInfo.bySex == 2 ? TelsaFen.Common.IsFitLanguageService.GetString("LNG_Female") : TelsaFen.Common.IsFitLanguageService.GetString("LNG_Unknown");

                    // A glasses code of 1 maps to yes and 2 to no. Any other code gives unknown.
                    fa.ByEyeClass = m_struFaceMatchAlarm.struSnapInfo.byGlasses == 1 ? TelsaFen.Common.IsFitLanguageService.GetString("LNG_Yes") :
                        m_struFaceMatchAlarm.struSnapInfo.byGlasses == 2 ? TelsaFen.Common.IsFitLanguageService.GetString("LNG_No") : TelsaFen.Common.IsFitLanguageService.GetString("LNG_Unknown");
                    string gichName = string.Empty;
                    string gItNum = string.Empty;
                    string gItType = string.Empty;
                    //比对结果图片对应的黑名单信息
                    if (!string.IsNullOrEmpty(fa.PicInfoBlack))
                    {
                        // Person fields are taken only for alarms that matched a black-list
                        // picture. IdentityNo joins the certificate number with the bracketed type
                        // text from CardTypeConv, so type 3 appends "(" + passport text + ")".
                        gichName = m_struFaceMatchAlarm.struBlackListInfo.struBlackListInfo.struAttribute.byName;
                        gItNum = m_struFaceMatchAlarm.struBlackListInfo.struBlackListInfo.struAttribute.byCertificateNumber;
                        byte byCertificateType = m_struFaceMatchAlarm.struBlackListInfo.struBlackListInfo.struAttribute.byCertificateType;
                        gItType = this.CardTypeConv(byCertificateType);
                        fa.PersonName = gichName;
                        fa.IdentityNo = gItNum + gItType;
                    }
                    ObjMonitoredVM objVm = null;
                    // TryGetValue leaves objVm null when the device id is unknown, and the else
                    // branch then logs and drops the alarm.
                    FenroRen.ObjM.Manager.ObjCfgManager.Instance.ObjWorthCache.TryGetValue(fa.DeviceId, out objVm);
                    if (objVm != null)
                    {
                        // The catalog compare is case-insensitive through ToUpper. NVR alarms with
                        // channel 0 fall to the else branch and are attributed to the NVR device
                        // itself.
                        if (objVm.Model.Template.Catalog.ToUpper() == "NVR" && NVRChannel > 0)
                        {
                            int realchannel = NVRChannel;
                            string nvrChannelOnly = fa.DeviceId + "-" + realchannel.ToString();
                            // Finds the route whose gatewayId is this device and whose
                            // mapSDK_channel equals the channel as text. For channel 3 the match
                            // is "3", not "03". A missing route makes Value null.
                            var checkRouterInfo = ObjCfgManager.Instance.JsRouterCache.Where(x => x.Value.gatewayId == fa.DeviceId && x.Value.mapSDK_channel == realchannel.ToString()).FirstOrDefault().Value;
                            if (checkRouterInfo != null)
                            {
                                var checkChannelInfo = ObjCfgManager.Instance.FindWorthObj(checkRouterInfo.objId);
                                if (checkChannelInfo != null)
                                {
                                    // For NVRs the alarm is attributed to the channel object, so
                                    // DeviceName below becomes the channel's name.
                                    fa.ObjVm = checkChannelInfo;
                                }
                                else
                                {
                                    // A failed channel lookup logs and returns, so the alarm never
                                    // reaches the UI lists.
                                    LogHelper.Error("Error：DealFaceAlarmHK:", "Can not get Nvr Channel Info" + fa.DeviceId + fa.Channel);
                                    return;
                                }
                            }
                            else
                            {
                                LogHelper.Error("Error：DealFaceAlarmHK:", "Can not get Nvr Channel Info" + fa.DeviceId + fa.Channel);
                                return;
                            }
                        }
                        else
                        {
                            fa.ObjVm = objVm;
                        }
                        // fa.ObjVm is always set by this point, because both failing NVR paths
                        // have already returned.
                        fa.DeviceName = fa.ObjVm.Name;
                    }
                    else
                    {
                        LogHelper.Error("Error：DealFaceAlarmHK:", "Can not get Device Info" + fa.DeviceId + fa.Channel);
                        return;
                    }
                    // Hands the finished record to the UI side. The call only queues work on the
                    // dispatcher.
                    AlarmDataTrigger(fa);
                }
            }
        }

        /// <summary>
        /// Turns a certificate type code into bracketed localized text for appending to the
        /// certificate number. Codes 0 to 4 map to the identity card, police officer card, officer
        /// certificate, passport and others texts; any other code gives the bracketed unknown text.
        /// </summary>
        private string CardTypeConv(byte typeid)
        {
            String typeName = "unknow";
            switch (typeid)
            {
                case 0:
                    typeName = "(" + TelsaFen.Common.IsFitLanguageService.GetString("LNG_identifyCard") + ")";
                    break;
                case 1:
                    typeName = "(" + TelsaFen.Common.IsFitLanguageService.GetString("LNG_PoliceOfficerCard") + ")";
                    break;
                case 2:
                    typeName = "(" + TelsaFen.Common.IsFitLanguageService.GetString("LNG_CertificateOfficer") + ")";
                    break;
                case 3:
                    typeName = "(" + TelsaFen.Common.IsFitLanguageService.GetString("LNG_Passport") + ")";
                    break;
                case 4:
                    typeName = "(" + TelsaFen.Common.IsFitLanguageService.GetString("LNG_Others") + ")";
                    break;
                default:
                    typeName = "(" + TelsaFen.Common.IsFitLanguageService.GetString("LNG_Unknown") + ")";
                    break;
            }
            return typeName;
        }
        /// <summary>
        /// 获取图片
        /// </summary>
        /// <returns></returns>
        public BitmapImage GetPic(FaceAlarm facealarm)
        {
            // Loads the full snapshot picture (PicInfo) through the size-limited big-image cache,
            // using the gateway's user name and password. It returns null when the alarm is null,
            // when the gateway is not cached, or when loading fails. Exceptions, including a
            // malformed URL, are logged and also give null.
            BitmapImage result;
            try
            {
                result = null;
                if (facealarm != null)
                {
                    JsGatewayInfoForDevlogin gateWayAif = ObjCfgManager.Instance.GatewayInfoCache.Where(i => i.Key == facealarm.DeviceId).FirstOrDefault().Value;
                    if (gateWayAif != null)
                    {
                        result = new BitmapImage();
                        // Both transfer types take the same URL loader, so PicInfo is treated as a
                        // URL in either case.
                        if (facealarm.AiFaceAlarm.byPicTransType == 0)
                        {
                            result = this.GetUrlBitmapImageBigImage(facealarm.PicInfo, gateWayAif.userName, gateWayAif.pswd);
                        }
                        else
                        {
                            result = this.GetUrlBitmapImageBigImage(facealarm.PicInfo, gateWayAif.userName, gateWayAif.pswd);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Exception(this, e);
                result = null;
            }
            return result;
        }

        public BitmapImage GetPicTmp(FaceAlarm facealarm)
        {
            // Loads the cropped face picture (PicInfoFace) through imageCacheCap. AlarmDataTrigger
            // uses it for listFaceAlarm rows, and it returns null in the same cases as GetPic.
            BitmapImage result;
            try
            {
                result = null;
                if (facealarm != null)
                {
                    JsGatewayInfoForDevlogin gateWayAif = ObjCfgManager.Instance.GatewayInfoCache.Where(i => i.Key == facealarm.DeviceId).FirstOrDefault().Value;
                    if (gateWayAif != null)
                    {
                        result = new BitmapImage();
                        uint time = facealarm.AiFaceAlarm.struSnapInfo.dwAbsTime;
                        if (facealarm.AiFaceAlarm.byPicTransType == 0)
                        {
                            result = this.GetUrlBitmapImage(facealarm.PicInfoFace, gateWayAif.userName, gateWayAif.pswd);
                        }
                        else
                        {
                            result = this.GetUrlBitmapImage(facealarm.PicInfoFace, gateWayAif.userName, gateWayAif.pswd);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Exception(this, e);
                result = null;
            }
            return result;
        }

        public BitmapImage GetPicTmpBlack(FaceAlarm facealarm)
        {
            // Loads the matched black-list picture (PicInfoBlack) through imageCacheBlack, with
            // the same null and exception handling as GetPic. AlarmDataTrigger calls it only for
            // alarms that have a black-list picture.
            BitmapImage result;
            try
            {
                result = null;
                if (facealarm != null)
                {
                    JsGatewayInfoForDevlogin gateWayAif = ObjCfgManager.Instance.GatewayInfoCache.Where(i => i.Key == facealarm.DeviceId).FirstOrDefault().Value;
                    if (gateWayAif != null)
                    {
                        result = new BitmapImage();
                        if (facealarm.AiFaceAlarm.byPicTransType == 0)
                        {
                            result = this.GetBlackUrlBitmapImage(facealarm.PicInfoBlack, gateWayAif.userName, gateWayAif.pswd);
                        }
                        else
                        {
                            result = this.GetBlackUrlBitmapImage(facealarm.PicInfoBlack, gateWayAif.userName, gateWayAif.pswd);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Exception(this, e);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Maps the age-group byte to localized text. Values 1 to 9 have their own keys; 0 and
        /// anything above 9 give the unknown text.
        /// </summary>
        string ConvertByAgeGroup(byte ageGroup)
        {
            string text = string.Empty;
            switch (ageGroup)
            {
                case 1:
                    text = TelsaFen.Common.IsFitLanguageService.GetString("ENUM_AGE_GROUP_INFANT");//婴幼儿
                    break;
                case 2:
                    text = TelsaFen.Common.IsFitLanguageService.GetString("ENUM_AGE_GROUP_CHILD");//儿童
                    break;
                case 3:
                    text = TelsaFen.Common.IsFitLanguageService.GetString("ENUM_AGE_GROUP_YOUNGSTER");//少年
                    break;
                case 4:
                    text = TelsaFen.Common.IsFitLanguageService.GetString("ENUM_AGE_GROUP_ADOLESCENT");//青年
                    break;
                case 5:
                    text = TelsaFen.Common.IsFitLanguageService.GetString("ENUM_AGE_GROUP_YOUTH");//青壮年
                    break;
                case 6:
                    text = TelsaFen.Common.IsFitLanguageService.GetString("ENUM_AGE_GROUP_PRIME");//壮年
                    break;
                case 7:
                    text = TelsaFen.Common.IsFitLanguageService.GetString("ENUM_AGE_GROUP_MIDLIFE");//中年
                    break;
                case 8:
                    text = TelsaFen.Common.IsFitLanguageService.GetString("ENUM_AGE_GROUP_MIDAGE");//中老年
                    break;
                case 9:
                    text = TelsaFen.Common.IsFitLanguageService.GetString("ENUM_AGE_GROUP_OLD");//老年
                    break;
                default:
                    text = TelsaFen.Common.IsFitLanguageService.GetString("LNG_Unknown");//未知
                    break;
            }
            return text;
        }

        /// <summary>
        /// 添加报警信息通知UI
        /// </summary>
        /// <param name="fa"></param>
        public void AlarmDataTrigger(FaceAlarm fa)
        {
            // The SDK callback thread must not touch the observable collections bound to the UI,
            // so all list work is queued on the application dispatcher. BeginInvoke returns at
            // once, so the alarm appears in the lists later than DealFaceAlarmHK returns.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (fa != null)
                {
                    BitmapImage bi;
                    // Every alarm with snapshot data enters listFaceAlarm at index 0, so the
                    // newest is first. The registration scroll event fires before the insert, with
                    // the alarm as sender.
                    if (!string.IsNullOrEmpty(fa.PicInfo))
                    {
                        if (AlarmListScrollEventReg != null)
                        {
                            AlarmListScrollEventReg(fa, null);
                        }

                        // The face image is downloaded or taken from imageCacheCap inside this
                        // dispatched action. A failed load leaves PicInfoImage null but still
                        // lists the alarm.
                        bi = Instance.GetPicTmp(fa);
                        fa.PicInfoImage = bi;
                        this.listFaceAlarm.Insert(0, fa);
                    }
                    // The same FaceAlarm object also enters listFaceAlarmCompari when it carries a
                    // black-list picture. Both lists then hold the same instance, so edits to one
                    // row show in both.
                    if (!string.IsNullOrEmpty(fa.PicInfo) && !string.IsNullOrEmpty(fa.PicInfoBlack))
                    {
                        bi = Instance.GetPicTmpBlack(fa);
                        fa.PicInfoBlackImage = bi;
                        if (AlarmListScrollEventCompar != null)
                        {
                            AlarmListScrollEventCompar(fa, null);
                        }

                        if (EnablePushAlarm && latestAlarmEvent != null)
                        {
                            latestAlarmEvent(fa, null);
                        }
                        this.listFaceAlarmCompari.Insert(0, fa);
                    }

                    // Caps trimming at 5 removals per list per call. With a limit of 50, a list
                    // that grows to 50 loses one item and ends at 49. A list of 60 loses five,
                    // ends at 55, and sheds the rest on later alarms.
                    int[] removeRows = new int[2] { 5, 5 };
                    while (this.listFaceAlarm.Count >= LocalClient_FaceAlarmListRows)
                    {
                        // Sorting descending and taking the last element picks the alarm with the
                        // smallest AlarmTimeStamp, which is the oldest rather than simply the last
                        // row.
                        FaceAlarm faceAlarm = this.listFaceAlarm.OrderByDescending(x => x.AlarmTimeStamp).LastOrDefault();
                        this.listFaceAlarm.Remove(faceAlarm);
                        if (!string.IsNullOrEmpty(faceAlarm.PicInfoFace))
                        {
                            // Evicts the face image of the removed row. This is the only place in
                            // this class that removes entries from imageCacheCap, whose loader has
                            // no size check.
                            imageCacheCap.Remove(faceAlarm.PicInfoFace);
                        }
                        removeRows[0]--; if (removeRows[0] == 0) break;
                    }
                    while (this.listFaceAlarmCompari.Count >= LocalClient_FaceAlarmListRows)
                    {
                        // Trimming the comparison list leaves imageCacheBlack alone; that cache
                        // clears itself in GetBlackUrlBitmapImage once it holds more than 50
                        // entries.
                        FaceAlarm faceAlarm = this.listFaceAlarmCompari.OrderByDescending(x => x.AlarmTimeStamp).LastOrDefault();
                        this.listFaceAlarmCompari.Remove(faceAlarm);
                        removeRows[1]--; if (removeRows[1] == 0) break;
                    }
                }

            }));
        }
        public long GetCurrentTimeUnix(DateTime intime)
        {
            // TimeZone.ToLocalTime treats the unspecified-kind epoch as UTC and shifts it to local
            // time, so intime is read as local time. At UTC+8, a local value of 08:00 on the epoch
            // day returns 0; fractional seconds are truncated by the cast.
            TimeSpan ts = intime - (System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)));
            return (long)ts.TotalSeconds;
        }

        public DateTime FromUnixTime(long unixTime)
        {
            // Despite the name, the value is decoded as packed bit fields rather than seconds
            // since an epoch. Bits 26 and up hold the year offset from 2000, bits 22–25 the month,
            // 17–21 the day, 12–16 the hour, 6–11 the minute and 0–5 the second. For example, 5 in
            // bits 22–25 gives month 5.
            long year = (unixTime >> 26) + 2000;
            long month = (unixTime >> 22) & 0b1111;
            long day = (unixTime >> 17) & 0b11111;
            long hour = (unixTime >> 12) & 0b11111;
            long minute = (unixTime >> 6) & 0b111111;
            long sec = unixTime & 0b111111;

            // The fields are joined with slashes and colons and parsed by DateTime.Parse under the
            // current culture's date rules. Out-of-range fields, such as month 0, make the parse
            // throw FormatException.
            String strNewDT = String.Format("{0}/{1}/{2} {3}:{4}:{5}", year, month, day, hour, minute, sec);
            return DateTime.Parse(strNewDT);
        }

        /// <summary>
        /// 首行显示
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="selectedItem"></param>
        public void SetSelectedItemFirstRow(object dataGrid, object selectedItem)
        {
            // Returns silently for null, non-DataGrid or empty input. The grid must have at least
            // one column, because Columns[0] is read below.
            if (dataGrid == null)
            {
                return;
            }
            DataGrid thisDG = dataGrid as DataGrid;
            if (thisDG == null)
            {
                return;
            }
            if (thisDG.Items == null || thisDG.Items.Count < 1)
            {
                return;
            }
            // Scrolling to the last row first means the following scroll to selectedItem moves
            // upward, which brings that item into view at the top. Focus is taken between the two
            // steps.
            thisDG.SelectedItem = thisDG.Items[thisDG.Items.Count - 1];
            thisDG.CurrentColumn = thisDG.Columns[0];
            thisDG.ScrollIntoView(thisDG.SelectedItem, thisDG.CurrentColumn);
            thisDG.Focus();
            thisDG.SelectedItem = selectedItem;
            thisDG.CurrentColumn = thisDG.Columns[0];
            thisDG.ScrollIntoView(thisDG.SelectedItem, thisDG.CurrentColumn);
        }
        /// <summary>
        /// Copies length bytes from unmanaged memory and decodes them with Encoding.Default, whose
        /// code page depends on the runtime and system settings. A length of 0 or less returns an
        /// empty string without reading the pointer.
        /// </summary>
        public string IntprToString(IntPtr bRawData, int length)
        {
            string result = string.Empty;
            if (length > 0)
            {
                byte[] bypData = new byte[length];
                Marshal.Copy(bRawData, bypData, 0, length);
                result = Encoding.Default.GetString(bypData);
            }
            return result;
        }

        /// <summary>
        ///  按URL加载抓拍大图，并缓存。
        /// </summary>
        /// <param name="inUrl"></param>
        /// <returns></returns>
        public BitmapImage GetUrlBitmapImageBigImage(string inUrl, string userName, string Pwd)
        {
            // Handles the snapshot cache, imageCacheCapbigImage. The cache is cleared completely
            // before a new entry is added once it holds more than 10 entries, so at most 11
            // pictures are kept. Credentials are sent both through a CredentialCache and as a
            // preset Basic Authorization header.
            string resUserName = userName;
            string resPwd = Pwd;
            string resAddress = inUrl;
            if (!String.IsNullOrEmpty(inUrl))
            {
                WebClient wc = new WebClient();
                // new Uri inside GetCredentialCache runs before the try block, so a URL that is
                // not absolute throws to the caller; GetPic's own try block catches and logs it.
                wc.Credentials = GetCredentialCache(resAddress, resUserName, resPwd);
                wc.Headers.Add("Authorization", GetAuthorization(resUserName, resPwd));
                try
                {
                    if (imageCacheCapbigImage.ContainsKey(inUrl))
                    {
                        // A cache hit returns the same BitmapImage instance to every caller
                        // without any network access.
                        return imageCacheCapbigImage.Where(i => i.Key == inUrl).FirstOrDefault().Value;
                    }
                    else
                    {
                        if (imageCacheCapbigImage.Count > 10)
                        {
                            imageCacheCapbigImage.Clear();
                        }
                        // A synchronous download that blocks the calling thread. HTTP errors throw
                        // WebException, which is logged and gives null.
                        byte[] byteval = wc.DownloadData(resAddress);
                        if (byteval != null && byteval.Length > 0)
                        {
                            BitmapImage bi = new BitmapImage();
                            bi.BeginInit();
                            // The image is decoded from the downloaded bytes in EndInit. An empty
                            // response returns null and is not cached, so the next call tries the
                            // download again.
                            bi.StreamSource = new System.IO.MemoryStream(byteval);
                            bi.EndInit();
                            // Guards against a key added between the lookup and this point, so Add
                            // cannot throw on a duplicate URL.
                            if (!imageCacheCapbigImage.ContainsKey(inUrl))
                            {
                                imageCacheCapbigImage.Add(inUrl, bi);
                            }
                            return bi;
                        }

                        return null;
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Exception(this, e);
                    return null;
                }
            }
            else
                return null;
        }
        /// <summary>
        /// Same flow as the snapshot loader but for face pictures in imageCacheCap, which has no
        /// size check here; AlarmDataTrigger evicts entries as rows leave listFaceAlarm.
        /// </summary>
        public BitmapImage GetUrlBitmapImage(string inUrl, string userName, string Pwd)
        {
            string resUserName = userName;
            string resPwd = Pwd;
            string resAddress = inUrl;
            if (!String.IsNullOrEmpty(inUrl))
            {
                WebClient wc = new WebClient();
                wc.Credentials = GetCredentialCache(resAddress, resUserName, resPwd);
                wc.Headers.Add("Authorization", GetAuthorization(resUserName, resPwd));
                try
                {
                    if (imageCacheCap.ContainsKey(inUrl))
                    {
                        return imageCacheCap.Where(i => i.Key == inUrl).FirstOrDefault().Value;
                    }
                    else
                    {
                        byte[] byteval = wc.DownloadData(resAddress);
                        if (byteval != null && byteval.Length > 0)
                        {
                            BitmapImage bi = new BitmapImage();
                            bi.BeginInit();
                            bi.StreamSource = new System.IO.MemoryStream(byteval);
                            bi.EndInit();
                            if (!imageCacheCap.ContainsKey(inUrl))
                            {
                                imageCacheCap.Add(inUrl, bi);
                            }
                            return bi;
                        }

                        return null;
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Exception(this, e);
                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Downloads and decodes on every call and keeps nothing, for callers that need a fresh
        /// copy of the picture.
        /// </summary>
        public BitmapImage GetUrlBitmapImageNotCache(string inUrl, string userName, string Pwd)
        {
            string resUserName = userName;
            string resPwd = Pwd;
            string resAddress = inUrl;
            if (!String.IsNullOrEmpty(inUrl))
            {
                WebClient wc = new WebClient();
                wc.Credentials = GetCredentialCache(resAddress, resUserName, resPwd);
                wc.Headers.Add("Authorization", GetAuthorization(resUserName, resPwd));
                try
                {
                    byte[] byteval = wc.DownloadData(resAddress);
                    if (byteval != null && byteval.Length > 0)
                    {
                        BitmapImage bi = new BitmapImage();
                        bi.BeginInit();
                        bi.StreamSource = new System.IO.MemoryStream(byteval);
                        bi.EndInit();
                        return bi;
                    }
                    else
                        return null;
                }
                catch (Exception e)
                {
                    LogHelper.Exception(this, e);
                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Loader for black-list pictures in imageCacheBlack. The cache is cleared completely once
        /// it holds more than 50 entries, so at most 51 pictures are kept.
        /// </summary>
        public BitmapImage GetBlackUrlBitmapImage(string inUrl, string userName, string Pwd)
        {

            string resUserName = userName;
            string resPwd = Pwd;
            string resAddress = inUrl;
            if (!String.IsNullOrEmpty(inUrl))
            {
                WebClient wc = new WebClient();
                wc.Credentials = GetCredentialCache(resAddress, resUserName, resPwd);
                wc.Headers.Add("Authorization", GetAuthorization(resUserName, resPwd));
                try
                {
                    if (imageCacheBlack.ContainsKey(inUrl))
                    {
                        return imageCacheBlack.Where(i => i.Key == inUrl).FirstOrDefault().Value;
                    }
                    else
                    {
                        if (imageCacheBlack.Count > 50)
                        {
                            imageCacheBlack.Clear();
                        }
                        byte[] byteval = wc.DownloadData(resAddress);
                        if (byteval != null && byteval.Length > 0)
                        {
                            BitmapImage bi = new BitmapImage();
                            bi.BeginInit();
                            bi.StreamSource = new System.IO.MemoryStream(byteval);
                            bi.EndInit();
                            if (!imageCacheBlack.ContainsKey(inUrl))
                            {
                                imageCacheBlack.Add(inUrl, bi);
                            }
                            return bi;
                        }

                        return null;
                    }
                }
                catch (Exception e)
                {
                    LogHelper.Exception(this, e);
                    return null;
                }
            }
            else
                return null;
        }

        private static CredentialCache GetCredentialCache(string uri, string username, string password)
        {
            // The formatted string is not used; only the NetworkCredential built from the separate
            // values is registered.
            string cre = string.Format("{0}:{1}", username, password);
            CredentialCache credential = new CredentialCache();
            // Registers the credential for the Basic scheme under this URI as prefix. new Uri
            // throws UriFormatException when the string is not an absolute URI.
            credential.Add(new Uri(uri), "Basic", new NetworkCredential(username, password));
            return credential;
        }

        private static string GetAuthorization(string username, string password)
        {
            string cre = string.Format("{0}:{1}", username, password);
            // Builds a preset Basic header from "user:password" in ASCII, where non-ASCII
            // characters become '?'. For user "a" and password "b" the bytes of "a:b" encode to
            // "YTpi", giving "Basic YTpi".
            return "Basic " + Convert.ToBase64String(new System.Text.ASCIIEncoding().GetBytes(cre));
        }

        public BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            //先通过宽度，高度创建Bitmap
            System.Drawing.Bitmap dBitmap = new System.Drawing.Bitmap(bitmap.Width, bitmap.Height);
            for (int i = 0; i < bitmap.Width; i++)
            {
                for (int j = 0; j < bitmap.Height; j++)
                {
                    //得到(i,j)处的像素
                    System.Drawing.Color color = bitmap.GetPixel(i, j);
                    //得到像素Color
                    System.Drawing.Color setPixelColor = System.Drawing.Color.FromArgb(color.R, color.G, color.B);
                    //将像素复制到新图片上(i,j)处。
                    dBitmap.SetPixel(i, j, setPixelColor);
                }
            }
            MemoryStream stream = new MemoryStream();
            // The copy is saved as BMP and loaded into a BitmapImage from a second stream built
            // from the bytes, since EndInit decodes from StreamSource.
            dBitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);

            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = new MemoryStream(stream.ToArray());
            bitmapImage.EndInit();
            return bitmapImage;
        }
        /// <summary>
        /// 检查是否为双击
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        public void CheckIsMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // ClickCount is 2 on the second press of a double click; single clicks and
            // non-UIElement senders are ignored.
            if (e.ClickCount == 2)
            {
                UIElement element = sender as UIElement;
                if (element != null)
                {
                    this.OnMouseDoubleClick(element);
                }
            }
        }
        /// <summary>
        /// 鼠标双点击事件
        /// 即时预览
        /// </summary>
        /// <param name="element"></param>
        public void OnMouseDoubleClick(UIElement element)
        {
            // Opens a single 800 by 600 OpenVideo window that shows the clicked element itself.
            // The element is moved out of its place in the UI and is not copied back.
            int hashCode = element.GetHashCode();
            OpenVideo openVideo = null;
            // Any previously opened preview windows are closed and forgotten first, so at most one
            // window made here stays open.
            if (OpenVideoCache.Count > 0)
            {
                foreach (OpenVideo window in OpenVideoCache.Values)
                {
                    if (window != null)
                    {
                        window.Close();
                    }
                }
                OpenVideoCache.Clear();
            }
            openVideo = new OpenVideo();
            // A WPF element can have only one parent, and adding it while it is still attached
            // throws InvalidOperationException. The logical parent is tried first, then the visual
            // parent. Only Panel, ContentControl and Decorator parents are detached.
            DependencyObject parent = LogicalTreeHelper.GetParent(element) ?? System.Windows.Media.VisualTreeHelper.GetParent(element);
            if (parent is Panel)
            {
                ((Panel)parent).Children.Remove(element);
            }
            else if (parent is ContentControl)
            {
                ((ContentControl)parent).Content = null;
            }
            else if (parent is Decorator)
            {
                ((Decorator)parent).Child = null;
            }
            openVideo.GridvideoPlayer.Children.Add(element);
            // Keyed by the element's hash code; the cache exists so the next double click can
            // close this window.
            if (!OpenVideoCache.ContainsKey(hashCode))
            {
                OpenVideoCache.Add(hashCode, openVideo);
            }
            openVideo.Width = 800;
            openVideo.Height = 600;
            openVideo.Show();
            var mainWindow = Application.Current.MainWindow;
            // Owner is set after Show, tying the preview window to the main window's minimize and
            // close behaviour.
            openVideo.Owner = mainWindow;
        }
        /// <summary>
        /// Face pictures keyed by URL. Entries are removed only when AlarmDataTrigger trims
        /// listFaceAlarm.
        /// </summary>
        private static Dictionary<string, System.Windows.Media.Imaging.BitmapImage> imageCacheCap = new Dictionary<string, System.Windows.Media.Imaging.BitmapImage>();
        /// <summary>
        /// Black-list pictures keyed by URL, cleared completely once it holds more than 50 entries.
        /// </summary>
        private static Dictionary<string, System.Windows.Media.Imaging.BitmapImage> imageCacheBlack = new Dictionary<string, System.Windows.Media.Imaging.BitmapImage>();
        /// <summary>
        /// Full snapshot pictures keyed by URL, cleared completely once it holds more than 10
        /// entries.
        /// </summary>
        private static Dictionary<string, System.Windows.Media.Imaging.BitmapImage> imageCacheCapbigImage = new Dictionary<string, System.Windows.Media.Imaging.BitmapImage>();
        /// <summary>
        /// Preview windows opened by OnMouseDoubleClick, keyed by element hash code.
        /// OnMouseDoubleClick closes and clears all of them before opening a new one.
        /// </summary>
        private static Dictionary<int, OpenVideo> OpenVideoCache = new Dictionary<int, OpenVideo>();
    }
}
