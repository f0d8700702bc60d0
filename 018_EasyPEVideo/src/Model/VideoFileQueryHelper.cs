/*
 * Queries recorded video files for a list of monitored objects over a time range and collects the
 * results in Dvfi. For each id, GetDeviceVideoFileInfoList resolves a device handle and opens a
 * query. It reads the results batch by batch and closes the query. Each record with a begin time
 * is turned into a VideoFileInfoEx by AddDeviceRECORD and added to one DeviceVideoFileInfo per
 * object. That entry is then appended to Dvfi. The work runs inside a progress box that advances
 * once per id. DateTranslate converts the range bounds into the SDK time struct.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FenroRen;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using SolteVan.Windows;
using GARNOVIA.Common;
using TelsaFen.Common;

namespace EasyPEVideo.Model
{
    public class VideoFileQueryHelper
    {
        /// <summary>
        /// Created on the first read of Instance and shared by every caller afterwards.
        /// </summary>
        private static VideoFileQueryHelper m_Instance;
        public static VideoFileQueryHelper Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new VideoFileQueryHelper();
                }
                return m_Instance;
            }
        }
        /// <summary>
        /// Holds the results of the most recent query, with one entry per object whose query opened
        /// successfully.
        /// </summary>
        private List<DeviceVideoFileInfo> m_Dvfi;
        public List<DeviceVideoFileInfo> Dvfi
        {
            get 
            {
                if (m_Dvfi == null)
                {
                    m_Dvfi = new List<DeviceVideoFileInfo>();
                }
                return m_Dvfi;
            }
        }

        /// <summary>
        /// Fills Dvfi rather than returning a value, so callers read Dvfi after this returns; an
        /// empty id list shows the progress box and adds nothing.
        /// </summary>
        public void GetDeviceVideoFileInfoList(DateTime beginTime, DateTime endTime, List<string> listdeviceid)
        {
            // Results are replaced, not accumulated, on every call.
            Dvfi.Clear();
            ProgressInfo progressInfo =
                new ProgressInfo
                {
                    Title = IsFitLanguageService.GetString("LNG_HistoryVideoQuery"), //历史录像查询
                    Message = IsFitLanguageService.GetString("LNG_QueryingHistoryVideos"), //正在查询历史录像
                    TotalValue = listdeviceid.Count
                };

            // The progress total is the number of ids, and the loop advances it by one per id,
            // including ids that are skipped.
            ProgressBox.Show(progressInfo, pInfo =>
            {
                if (listdeviceid.Count > 0)
                {
                    foreach (var deviceid in listdeviceid)
                    {
                        ObjMonitoredVM monitoredVM = ObjCfgManager.Instance.FindWorthObj(deviceid) as ObjMonitoredVM;
                        int nDevID = 0;
                        // A channel has no device handle of its own, so the handle of its parent
                        // device is used; any other catalog uses its own handle.
                        if (monitoredVM.Model.Template.Catalog.ToUpper() == "CHANNEL")
                        {
                            ObjMonitored parentNode = monitoredVM.Model.Parent;
                            nDevID = parentNode.DevHandle;                          
                        }
                        else
                        {
                            nDevID = monitoredVM.Model.DevHandle;
                        }
                        // A handle of zero or less means no query is made and no entry is added
                        // for this id.
                        if (nDevID > 0)
                        { 
                            // File type and stream type are both set to zero; only the time range
                            // varies between queries.
                            DEVICE_RECORD_CONTEXT pInBuffer = new DEVICE_RECORD_CONTEXT{
                               nFileType = 0,
                               nStreamType = 0,
                               stBeginTime = DateTranslate(beginTime),
                               stEndTime = DateTranslate(endTime)
                            };
                            int listHandle = 0;
                            // The channel number is parsed from the model's text value. If opening
                            // the query fails, this id contributes nothing to Dvfi.
                            if (LocalPlayManager.Instance.PlayBackFileQuery(nDevID, int.Parse(monitoredVM.Model.mapSDK_channel), ref listHandle, pInBuffer))
                            {
                                DEVICE_RECORD_GROUP resultBuffer = new DEVICE_RECORD_GROUP
                                {                                   
                                    dwDevSize = 0,
                                    dwPosition = 0,
                                    dwSize = 0
                                };
                                uint deviceSize = 0;
                                bool bQuery = true;
                                // One entry per object is created before reading, so an object
                                // whose query opens but returns no records still appears in Dvfi
                                // with an empty file list.
                                DeviceVideoFileInfo deviceinfo = new DeviceVideoFileInfo();
                                deviceinfo.VM = monitoredVM;
                                // The loop ends either when fetching a result fails or when the
                                // last fetched batch reported a size of 32 or less.
                                while (bQuery)
                                {
                                    if (LocalPlayManager.Instance.PlayBackFileGetQueryResult(listHandle, ref resultBuffer))
                                    {
                                        // A reported size above 32 moves the read position past
                                        // the 32 records just read. For example, the first batch
                                        // with dwDevSize 40 sets deviceSize to 32 and dwPosition
                                        // to 33. Otherwise this is the final batch, but its
                                        // records are still processed below.
                                        if (resultBuffer.dwDevSize > 32)
                                        {
                                            deviceSize = deviceSize + 32;
                                            resultBuffer.dwPosition = deviceSize + 1;
                                        }
                                        else
                                        {
                                            bQuery = false;
                                        }
                                        // Records with an empty begin time are skipped.
                                        if (resultBuffer.Record != null)
                                        {
                                            foreach (DEVICE_RECORD dr in resultBuffer.Record)
                                            {
                                                if (!string.IsNullOrEmpty(dr.chBeginTime))
                                                {
                                                    AddDeviceRECORD(dr, deviceinfo, monitoredVM);
                                                }
                                            }
                                        }

                                    }
                                    else
                                    {
                                        bQuery = false;
                                    }
                                }
                                // The query handle is closed before the entry is published,
                                // whether the loop ended by a failed fetch or by the size check.
                                LocalPlayManager.Instance.PlayBackFileQueryClose(listHandle);

                                lock (Dvfi)
                                {
                                    Dvfi.Add(deviceinfo);
                                }
                            }
                        }
                        // Advanced for every id, so the bar reaches its total even when ids are
                        // skipped or their query fails to open.
                        progressInfo.IncreaseProgress(1);
                    }
                }
            });
        }
        /// <summary>
        /// Copies the date and time fields one by one; milliseconds are dropped.
        /// </summary>
        private SDK_TIME DateTranslate(DateTime dt)
        {
            return new SDK_TIME
            {
                dwYear = (UInt16)dt.Year,
                dwMonth = (UInt16)dt.Month,
                dwDay = (UInt16)dt.Day,
                dwHour = (UInt16)dt.Hour,
                dwMinute = (UInt16)dt.Minute,
                dwSecond = (UInt16)dt.Second
            };
        }

        /// <summary>
        /// Builds one display entry from a raw record and appends it to the object's file list.
        /// Convert.ToDateTime parses the begin and end text and throws if either cannot be parsed.
        /// </summary>
        private void AddDeviceRECORD(DEVICE_RECORD dr, DeviceVideoFileInfo deviceinfo, ObjMonitoredVM monitoredVM)
        {

            VideoFileInfoEx videofile = new VideoFileInfoEx();
            // The tag refers to the entry itself, so whatever reads Tag gets the same
            // VideoFileInfoEx back.
            videofile.Tag = videofile;
            videofile.chContext = dr;
            videofile.VM = monitoredVM;
            videofile.startTime = Convert.ToDateTime(dr.chBeginTime);
            videofile.fileName = dr.chFileName;
            videofile.beginTime = videofile.startTime.ToString("yyyy-MM-dd HH:mm:ss");
            videofile.endTime = Convert.ToDateTime(dr.chEndTime).ToString("yyyy-MM-dd HH:mm:ss");
            // The duration is end minus begin. For example, 10:00:00 to 10:30:15 gives 0 hours, 30
            // minutes and 15 seconds, which are inserted into the localized format string.
            TimeSpan ts = Convert.ToDateTime(dr.chEndTime) - videofile.startTime;

            videofile.timeDuration = string.Format(IsFitLanguageService.GetString("LNG_CustomKey299"), ts.Hours, ts.Minutes, ts.Seconds);
            // The size is stored as the raw number from the record, with no unit conversion.
            videofile.fileLength = dr.dwFileSize.ToString();
            deviceinfo.VideoFiles.Add(videofile);
        }

        /// <summary>
        /// Extracts a byte count from text that contains a "size" key and formats it in megabytes.
        /// It returns an empty string when the text is empty, has no "size" or has no value after
        /// it.
        /// </summary>
        private string GetFileLength(string rtsp)
        {
            string length = string.Empty;
            if (!(string.IsNullOrEmpty(rtsp)))
            {
                int idx = rtsp.LastIndexOf("size");
                if (idx >= 0)
                {
                    string FileBeginTime = rtsp.Substring(idx);
                    // Turning "&" into "=" lets one split separate keys from values. For example,
                    // "size=2097152&x=1" becomes size, 2097152, x, 1. Element 1 gives 2097152 /
                    // 1024 / 1024 = 2, which becomes "2MB".
                    FileBeginTime = FileBeginTime.Replace("&", "=");
                    string[] fbt = FileBeginTime.Split('=');
                    if (fbt.Length >= 2)
                    {
                        if (string.IsNullOrEmpty(fbt[1]))
                            return string.Empty;
                        double fileLength = Convert.ToDouble(fbt[1]);
                        length = Math.Round(fileLength / 1024 / 1024, 2) + "MB";
                    }
                }
            }
            return length;
        }
    }

}
