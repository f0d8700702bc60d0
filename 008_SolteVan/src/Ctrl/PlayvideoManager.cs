/*
 * Wraps the Dllcustom calls used for video playback and sends PTZ control requests as background
 * POSTs through SendObj. A lazily created singleton initialises the library once in its
 * constructor. Callers then link to a device by id, open a stream for a window handle and channel,
 * and later stop or exit it. Links and streams are polled every 500 ms, up to 60 times: on a
 * background thread in PlayVideo, and on the caller's thread in OpenStream. Most methods catch
 * exceptions and show them in a message box instead of rethrowing.
 */
using System;
using FenroRen.ManagerBase;
using FenroRen.ObjM.Manager;
using TelsaFen.Common;
using FenroRen.User.Mananager;
using FenroRen;
using System.Windows;
using System.Threading;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    public class PlayvideoManager : ManagerRemote
    {
        private static PlayvideoManager instance;

        public static PlayvideoManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayvideoManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// The constructor is private, so Instance is the only way to get an object. The static
        /// isinitted flag stops this constructor from running initSdk more than once.
        /// </summary>
        private PlayvideoManager()
        {
            if (isinitted == false)
            {
                initSdk();
                isinitted = true;
            }
        }

        /// <summary>
        /// 初始化Sdk
        /// </summary>
        /// <returns></returns>
        public void initSdk()
        {
            // An Init failure is shown to the user and swallowed. Construction still finishes, and
            // the constructor sets isinitted even when the library did not initialise.
            try
            {
                Dllcustom.Init();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 播放视频
        /// </summary>
        public bool PlayVideo(long objid, int hWnd, int channel, int streamType)
        {
            // The returned value is only the link state read about 500 ms after the call. The
            // stream is opened later by the background thread below.
            bool isOk = false;
            try
            {
                bool EasyWtrylink = false;
                // A relay link is tried only when the device is not already linked. The 500 ms
                // sleep that follows gives the link time to form before IsLink is read again.
                if (Dllcustom.IsLink(objid) == false)
                {
                    EasyWtrylink = Dllcustom.TryLink(objid, Dllcustom.PATTERN.RELAY_LINK);
                    LogHelper.Info(this, "EasyWtrylinkok:" + EasyWtrylink + ",DeviceId:" + objid + ",Channel:" + channel);
                }
                Thread.Sleep(500);
                isOk = Dllcustom.IsLink(objid);
                // The thread polls up to 60 times at 500 ms, about 30 s in all, and opens the
                // stream once the device is linked and connected and the channel has no open
                // stream. If the channel is already open, nothing is opened and the loop simply
                // runs out.
                new Thread(delegate()
                {
                    try
                    {
                        int i = 0;
                        // The thread tries the relay link again here, because the first attempt
                        // above may not have succeeded in the 500 ms wait.
                        if (Dllcustom.IsLink(objid) == false)
                        {
                            Dllcustom.TryLink(objid, Dllcustom.PATTERN.RELAY_LINK);
                        }
                        while (i < 60)
                        {
                            bool EasyWisLinkOk = Dllcustom.IsLink(objid);
                            LogHelper.Info(this, i + "EasyWislinkOk:" + EasyWisLinkOk + ",DeviceId:" + objid + ",Channel:" + channel);
                            if (EasyWisLinkOk)
                            {
                                bool IsConnected = Dllcustom.IsConnect(objid);
                                if (IsConnected && Dllcustom.IsOpenStream(objid, channel) == false)
                                {
                                    isOk = Dllcustom.OpenStream(objid, hWnd, channel, streamType);
                                    LogHelper.Info(this, i + "EasyWisOpenStreamOk:" + isOk + ",DeviceId:" + objid + ",Channel:" + channel);
                                    break;
                                }
                            }
                            i++;
                            Thread.Sleep(500);
                        }
                    }
                    catch (Exception er)
                    {
                        // Errors on the worker thread are shown and logged with all four
                        // arguments. They never reach PlayVideo's caller, who has usually returned
                        // by then.
                        MessageBox.Show(er.Message);
                        LogHelper.Info(this, "exception:Function:PlayVideo(,DeviceID" + objid + ",hWnd:" + hWnd + ",channel:" + channel + ",streamType:" + streamType);
                        LogHelper.Exception(this, er);
                    }
                }) { IsBackground = true }.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return isOk;
        }

        /// <summary>
        /// This is a blocking counterpart of the PlayVideo poller. It waits up to 60 × 500 ms on
        /// the calling thread, never calls TryLink, and does not check whether the channel is
        /// already open. It returns false if the device never becomes linked and connected.
        /// Exceptions are not caught.
        /// </summary>
        public bool OpenStream(long objid, int hWnd, int channel, int streamType)
        {
            int i = 0;
            bool EasyWisOpenStreamOk = false;
            while (i < 60)
            {
                bool IsCon_Ok = Dllcustom.IsLink(objid);
                if (IsCon_Ok)
                {
                    bool IsConnected = Dllcustom.IsConnect(objid);
                    if (IsConnected)
                    {
                        EasyWisOpenStreamOk = Dllcustom.OpenStream(objid, hWnd, channel, streamType);
                        LogHelper.Info(this, "EasyWisOpenStreamOk:" + EasyWisOpenStreamOk);
                        break;
                    }
                }
                i++;
                Thread.Sleep(500);
            }
            return EasyWisOpenStreamOk;
        }

        /// <summary>
        /// 停止播放视频
        /// </summary>
        /// <param name="objid"></param>
        /// <param name="channel"></param>
        /// <returns></returns>
        public bool StopVideo(long objid, int channel)
        {
            bool isOk = false;
            try
            {
                // Returns true only when an open stream was found and closed. A channel that is
                // not open gives false, and so does an exception.
                if (Dllcustom.IsOpenStream(objid, channel))
                {
                    Dllcustom.CloseStream(objid, channel);
                    isOk = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return isOk;
        }

        /// <summary>
        /// 退出播放视频
        /// </summary>
        public bool ExitVideo(long objid, int channel)
        {
            bool isOk = false;
            try
            {
                if (Dllcustom.IsOpenStream(objid, channel))
                {
                    Dllcustom.CloseStream(objid, channel);
                    FenroRen.ObjM.VM.ObjMonitoredVM vmObj = null;
                    ObjCfgManager.Instance.ObjWorthCache.TryGetValue(objid.ToString(), out vmObj);
                    // The link is dropped only for objects found in ObjWorthCache whose obj_type
                    // is not "NVR". NVR objects keep their link, and so do ids missing from the
                    // cache.
                    if (vmObj != null && vmObj.Model.obj_type != "NVR")
                    {
                        Dllcustom.UnLink(objid);
                    }
                    isOk = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return isOk;
        }

        /// <summary>
        /// 重连和重播[软解码]
        /// </summary>
        public bool ReConnectAndReplay(long objid, int hWnd, int channel, int streamType)
        {
            bool isOk = false;
            try
            {
                // The method stops the stream, then unlinks, then plays, so PlayVideo's link check
                // starts again from scratch. The result is PlayVideo's early link check, not
                // whether the stream opened.
                StopVideo(objid, channel);
                Dllcustom.UnLink(objid);
                isOk = PlayVideo(objid, hWnd, channel, streamType);
                LogHelper.Info(this, "ReConnectAndReplay:Exec,DeviceId:" + objid + ",Channel:" + channel);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return isOk;
        }

        private static System.Windows.Controls.TextBox txtCtrl = new System.Windows.Controls.TextBox();
        private static bool isinitted = false;

        public int WorthPTZControl(string url, long objid)
        {
            // Returns 1 whatever happens to the request, because the send runs later on a
            // background thread.
            int flag = 1;//测试
            String posturl = String.Empty;
            string user_id = UserManager.Instance.UserId;
            string contentstr = "user_id=" + user_id + "&mac_id=" + objid;
            LogHelper.Info(this, "contenttext:" + contentstr);
            // The plaintext user_id=…&mac_id=… is encrypted. The ciphertext is sent twice: in the
            // content query parameter and as the POST body.
            string content = AESCfgInfo.LordebexAESEncrypt(contentstr);
            posturl = url + "?content=" + content;
            LogHelper.Info(this, "url:" + url);
            PTZsend(posturl, content);
            return flag;
        }

        // Direction指云台转向，Presstime指按下云台按钮时间
        public int WorthPTZControl(string url, long objid, string direction, string presstime)
        {
            int flag = 1;//测试
            String posturl = String.Empty;
            string user_id = UserManager.Instance.UserId;
            // This is the same request as the two-argument overload, with direction and presstime
            // added. For example, objid 42 gives a plaintext that begins "mac_id=42&direction=".
            string contentstr = "mac_id=" + objid + "&direction=" + direction + "&presstime=" + presstime + "&user_id=" + user_id;
            LogHelper.Info(this, "contenttext:" + contentstr);
            string content = AESCfgInfo.LordebexAESEncrypt(contentstr);
            posturl = url + "?content=" + content;
            LogHelper.Info(this, "url:" + url);
            PTZsend(posturl, content);
            return flag;
        }


        public void PTZsend(string posturl, string content)
        {
            // Fire and forget: SendObj's result is discarded, and because the thread is a
            // background thread it does not keep the process alive.
            new System.Threading.Thread(
              new System.Threading.ThreadStart(
              delegate() { this.SendObj<string, string>(posturl, "POST", content); }
              )
              ) { IsBackground = true }.Start();
        }

        public UInt64 GetTotalVideoBitRate(long objid, int channel)
        {
            // Returns 0 when the call throws, so a 0 result cannot be told apart from a real zero
            // rate.
            UInt64 flag = 0;
            try
            {
                flag = Dllcustom.GetTotalVideoBitRate(objid, channel);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                LogHelper.Info(this, "Exception:function:GetTotalVideoBitRate,DeviceID:" + objid + "Channel:" + channel);
                LogHelper.Exception(this, ex);
            }
            return flag;
        }

    }
}
