/*
 * Builds fixed paths to the application's XML files and keeps video-related settings in a single
 * VideoConfigInfo record from videopathconfig.xml. The static constructor loads the first stored
 * record, or creates one with ID "0" when the file has none. Each setter deletes the stored
 * record, changes one field of the shared object and saves it again, so every save writes all
 * fields. The path getters return the value set during this run if there is one, and otherwise the
 * value loaded from the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TelsaFen.Common;


namespace SolteVan.Helper {
    public static class GarnoViaXmlPath {
        /// <summary>
        /// Users.XML文件
        /// </summary>
        private static string userXmlFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"xml\users.xml");
        public static string UserXmlFilePath {
            get { return userXmlFilePath; }
            private set { userXmlFilePath = value; }
        }
        /// <summary>
        /// Config.XML文件
        /// </summary>
        private static string configXmlFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"xml\config.xml");
        public static string ConfigXmlFilePath {
            get { return configXmlFilePath; }
            private set { configXmlFilePath = value; }
        }
        /// <summary>
        /// 视频保存XML文件
        /// </summary>
        private static string videoSavingXmlFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"xml\videopathconfig.xml");
        public static string VideoSavingXmlFilePath {
            get { return videoSavingXmlFilePath; }
            private set { videoSavingXmlFilePath = value; }
        }
    }

    public static class LocalInfoConfig {
        private static XMLProcess xmlProcess=null;
        /// <summary>
        /// Runs once, on first use of the class. If reading fails, the exception is logged and
        /// videoPath stays null, so later property access dereferences null.
        /// </summary>
        static LocalInfoConfig() {
            try {
                xmlProcess = new XMLProcess(GarnoViaXmlPath.VideoSavingXmlFilePath);
                List<VideoConfigInfo> xlsList = xmlProcess.Read<VideoConfigInfo>();
                // A default record created here exists only in memory until one of the setters
                // saves it.
                if ( xlsList.Count <= 0 ) {
                    xlsList.Add( new VideoConfigInfo() { ID = "0" } );
                }
                videoPath = xlsList[0];
            } catch ( Exception ex ) {
                LogHelper.Exception( ex );
            }
        }
        /// <summary>
        /// The one record shared by all four properties; it is also what gets deleted and saved by
        /// each setter.
        /// </summary>
        public static VideoConfigInfo videoPath { get; set; }
        private static string videoPathConfig = null;
        /// <summary>
        /// 视频存放路径
        /// </summary>
        public static string VideoPathConfig {
            get {
                // A null backing field means the path was not set during this run, so the loaded
                // record's value is returned.
                if(videoPathConfig==null){
                    return videoPath.VideoPath;
                }
                return videoPathConfig; 
            }
            set {
                // Delete is called while the record still holds its old values. The field is
                // changed only after that, and then the whole record is saved.
                xmlProcess.Delete<VideoConfigInfo>( videoPath );//删除之前的路径
                videoPathConfig = value;
                videoPath.VideoPath = videoPathConfig;
                xmlProcess.Save<VideoConfigInfo>( videoPath );  //保存
            }
        }
        private static string historyPathConfig = null;
        /// <summary>
        /// 历史视频播放路径
        /// </summary>
        public static string HistoryPathConfig {
            get {
                if ( historyPathConfig == null ) {
                    return videoPath.HistoryVideoPath;
                }
                return historyPathConfig;
            }
            set {
                xmlProcess.Delete<VideoConfigInfo>( videoPath );//删除之前的
                historyPathConfig = value;
                videoPath.HistoryVideoPath = historyPathConfig;
                xmlProcess.Save<VideoConfigInfo>( videoPath );  //保存
            }
        }
        private static string picturePath = null;
        /// <summary>
        /// 快照存放路径
        /// </summary>
        public static string PicturePath {
            get {
                if ( picturePath == null ) {
                    return videoPath.PicturePath;
                }
                return picturePath;
            }
            set {
                xmlProcess.Delete<VideoConfigInfo>( videoPath );//删除之前的
                picturePath = value;
                videoPath.PicturePath = picturePath;
                xmlProcess.Save<VideoConfigInfo>( videoPath );  //保存
            }
        }

        /// <summary>
        /// Only written by the setter. The getter reads the record's IsOpen directly.
        /// </summary>
        private static string isOpen = null;
        /// <summary>
        /// 当前的主窗体状态，是否打开过
        /// </summary>
        public static string IsOpen {
            get {
                return videoPath.IsOpen;
            }
            set {
                xmlProcess.Delete<VideoConfigInfo>(videoPath);//删除之前的
                isOpen = value;
                videoPath.IsOpen = isOpen;
                xmlProcess.Save<VideoConfigInfo>(videoPath);  //保存
            }
        }
    
    }
    /// <summary>
    /// Persisted record. IsOpen is stored as a string, not a bool.
    /// </summary>
    [XmlNodeAttribute( "VideoConfig", "AttributeConfig" )]
    public class VideoConfigInfo {

        
        /// <summary>
        /// 录像视频存放地址
        /// </summary>
        [XmlAttribute]
        public string VideoPath { get; set; }
        /// <summary>
        /// 历史视频play地址
        /// </summary>
        [XmlAttribute]
        public string HistoryVideoPath { get; set; }
        /// <summary>
        /// 快照图像地址
        /// </summary>
        [XmlAttribute]
        public string PicturePath { get; set; }
        /// <summary>
        /// 唯一ID
        /// </summary>
        [XmlAttribute]
        public string ID { get; set; }
        [XmlAttribute]
        public string IsOpen { get; set; }

        
    }
}
