/*
 * Keeps every object's remembered video play mode in memory and writes the whole list back to
 * xml\videoplaymodeconfig.xml on each change. The static constructor loads the list once on first
 * use of the class. An exception there surfaces as TypeInitializationException. Lookups are by
 * exact ObjId, and unknown ids get mode 1 recorded.
 */
using TelsaFen.Common;
using System;
using System.Collections.Generic;
using System.IO;

namespace IsFitDomain.Config
{
    public static class VideoPlayModeConfigDef
    {

        static VideoPlayModeConfigDef()
        {
            VideoPlayModeConfigXmlFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xml\\videoplaymodeconfig.xml");
            // The list is loaded here, so GetMode and SaveMode can assume ListVideoPlayModes and
            // xmlProcess are set.
            InitVideoPlayMode();
        }

        private static XMLProcess xmlProcess;

        private static string videoPlayModeConfigXmlFilePath;
        public static string VideoPlayModeConfigXmlFilePath
        {
            get
            {
                return videoPlayModeConfigXmlFilePath;
            }
            private set
            {
                videoPlayModeConfigXmlFilePath = value;
            }
        }

        public static List<VideoPlayMode> ListVideoPlayModes
        {
            get;
            set;
        }

        public static void InitVideoPlayMode()
        {
            xmlProcess = new XMLProcess(VideoPlayModeConfigXmlFilePath);
            ListVideoPlayModes = xmlProcess.Read<VideoPlayMode>();
        }

        /// <summary>
        /// 保存视频播放模式
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        private static bool SaveRememberVideoPlayMode(List<VideoPlayMode> mode)
        {
            // The full list is saved each time, not only the changed record.
            return xmlProcess.Save<VideoPlayMode>(mode);
        }

        public static int GetMode(string objId)
        {
            // This is a linear scan with ordinal string equality, and the first match wins.
            foreach (VideoPlayMode mode in ListVideoPlayModes)
            {
                //直接ObjId匹配
                if (mode.ObjId == objId)
                {
                    return mode.Mode;
                }

            }
            VideoPlayMode videoPlayMode = new VideoPlayMode
            {
                ObjId = objId,
                Mode = 1//默认弹窗
            };
            // An unknown id is added with mode 1 and saved at once, so later calls find it in the
            // loop.
            ListVideoPlayModes.Add(videoPlayMode);

            SaveRememberVideoPlayMode(ListVideoPlayModes); 
            return 1;
        }

        public static void SaveMode(VideoPlayMode mode)
        {
            foreach (VideoPlayMode item in ListVideoPlayModes)
            {
                if (item.ObjId == mode.ObjId)
                {
                    // Removing inside the foreach is tolerated only because the method returns
                    // right after, before the enumerator advances; the replacement record moves to
                    // the end of the list.
                    ListVideoPlayModes.Remove(item);
                    ListVideoPlayModes.Add(mode);

                    SaveRememberVideoPlayMode(ListVideoPlayModes);
                    return;
                }
            }
            // If no record has this ObjId, the record is appended as a new entry.
            ListVideoPlayModes.Add(mode);

            SaveRememberVideoPlayMode(ListVideoPlayModes);
        }


    }
}
