/*
 * Wraps the RTSPAdapter native calls that open, reopen, check and close RTSP pull streams; the
 * methods after opening take an int hRTSP handle. A singleton initializes the adapter once, on
 * first access. Every wrapper catches and logs exceptions and falls back to 0 or false, so a
 * failure shows only in the return value.
 */
using System;
using System.Collections.Generic;
using TelsaFen.Common;
using System.Windows;
using System.Windows.Forms;

namespace FenroRen
{
    public class RtspAdapterManager
    {
        private static RtspAdapterManager instance;
        public static RtspAdapterManager Instance
        {
            get
            {
                // The first read creates the instance, which runs the one-time adapter init. This
                // null check takes no lock.
                if (instance == null)
                {
                    instance = new RtspAdapterManager();
                }
                return instance;
            }
        }
        /// <summary>
        /// isinitted is set even when initLocalSdk fails, because that failure is caught and shown
        /// in a WinForms message box. The init is then not retried.
        /// </summary>
        private RtspAdapterManager()
        {
            if (!isinitted)
            {
                initLocalSdk();
                isinitted = true;
            }
            flag.Clear();
        }
        /// <summary>
        /// init rtsp拉流SDK
        /// </summary>
        private void initLocalSdk()
        {
            try
            {
                RTSPAdapter.Init();
            }
            catch (System.Exception ex)
            {
                LogHelper.Exception("initLocalSdk:Failed", ex);
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 播放实时视频
        /// </summary>
        /// <param name="lpURL"></param>
        /// <param name="hWnd"></param>
        /// <param name="lpUser"></param>
        /// <param name="lpPwd"></param>
        /// <returns></returns>
        public int PlayRtspRealVideo(string lpURL, int hWnd, string lpUser, string lpPwd)
        {
            // Stays 0 if OpenUrlStream throws; otherwise it holds whatever OpenUrlStream returned.
            int ret = 0;
            try
            {
                ret = RTSPAdapter.OpenUrlStream(lpURL, hWnd, lpUser, lpPwd);
                // A null user name is logged as empty, so logging does not lose the opened
                // stream handle.
                LogHelper.Info(this, "PlayRtspRealVideo,lpURL:" + lpURL.ToString() + ",hWnd:" + hWnd.ToString() + ",lpUser:" + lpUser);
            }
            catch (System.Exception ex)
            {
                LogHelper.Exception("PlayRtspRealVideo:Failed", ex);
            }
            return ret;
        }
        /// <summary>
        /// 断开连接后重新连接调用该方法
        /// </summary>
        /// <param name="hRTSP"></param>
        /// <returns></returns>
        public bool ReOpenRtspUrlStream(int hRTSP)
        {
            bool bRet = false;
            int ret = -1;
            try
            {
                // Only a return of 0 counts as success, and the log line is written whatever ret
                // is.
                ret = RTSPAdapter.ReOpenUrlStream(hRTSP);
                LogHelper.Info(this, "ReOpenUrlStream,hRTSP:" + hRTSP.ToString());
                if (ret == 0)
                {
                    bRet = true;
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.Exception("PlayRtspRealVideo:Failed", ex);
            }
            return bRet;
        }
        /// <summary>
        /// 判断当前rtsp流是否是打开状态
        /// </summary>
        /// <param name="hRTSP"></param>
        /// <returns></returns>
        public bool IsOpenRtspStream(int hRTSP)
        {
            bool bRet = false;
            int ret = -1;
            try
            {
                // A return of 0 is read as open. Any other value, or an exception, gives false.
                ret = RTSPAdapter.IsOpenStream(hRTSP);
                LogHelper.Info(this, "IsOpenRtspStream,hRTSP:" + hRTSP.ToString());
                if (ret == 0)
                {
                    bRet = true;
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.Exception("IsOpenRtspStream:Failed", ex);
            }
            return bRet;
        }
        /// <summary>
        /// 关闭当前rtsp拉流
        /// </summary>
        /// <param name="hRTSP"></param>
        /// <returns></returns>
        public bool CloseUrlStream(int hRTSP)
        {
            bool bRet = false;
            try
            {
                // The adapter's result is not read, so true means only that CloseUrlStream did not
                // throw.
                RTSPAdapter.CloseUrlStream(hRTSP);
                LogHelper.Info(this, "CloseUrlStream,hRTSP:" + hRTSP.ToString());
                bRet = true;
            }
            catch (System.Exception ex)
            {
                LogHelper.Exception("IsOpenRtspStream:Failed", ex);
            }
            return bRet;
        }
       
       
        /// <summary>
        /// Static, so the adapter init runs once per process.
        /// </summary>
        private static bool isinitted = false;

        static Dictionary<int, byte> flag = new Dictionary<int, byte>();

    }
}
