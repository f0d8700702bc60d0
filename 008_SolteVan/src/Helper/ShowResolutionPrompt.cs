/*
 * Decides whether the screen resolution prompt should be shown, using a ShowPrompt record in
 * users.xml. The static constructor reads the record once. Save marks the prompt as shown and
 * stamps the current time. IsShowPrompt returns false only while that stamp is less than one day
 * old. Read and save errors are swallowed.
 */
using System;
using System.Collections.Generic;
using TelsaFen.Common;

namespace SolteVan.Helper {
    /// <summary>
    /// 分辨率检测提示
    /// </summary>
    public static class ShowResolutionPrompt {
        private static ShowPrompt showPrompt;
        static ShowResolutionPrompt(){
            Read();
        }
        /// <summary>
        /// 保存
        /// </summary>
        public static void Save() {
            try {
                XMLProcess xmlProcess = new XMLProcess(GarnoViaXmlPath.UserXmlFilePath);
                // If Read failed and left showPrompt null, this line throws and the empty catch
                // hides the error.
                showPrompt.IsShowPrompt = 1;
                showPrompt.Time = DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" );
                xmlProcess.Save<ShowPrompt>( showPrompt );


            } catch {

            }
        }
        /// <summary>
        /// 读取
        /// </summary>
        private static void Read() {
            try {
                XMLProcess xmlProcess = new XMLProcess(GarnoViaXmlPath.UserXmlFilePath);
                List<ShowPrompt> configList = xmlProcess.Read<ShowPrompt>();
                if ( configList == null || configList.Count == 0 ) {
                    showPrompt = new ShowPrompt();
                } else {
                    showPrompt = configList[0];
                }
            } catch {

            }

        }

        /// <summary>
        /// 是否显示
        /// </summary>
        public static bool IsShowPrompt() {
            if( showPrompt == null ) {
                return true;
            }
            // Example: a stamp 23 hours old gives TotalDays of about 0.96, so the result is false.
            // At 25 hours it is about 1.04, so the result is true. An empty or unparseable Time
            // also gives false.
            if (showPrompt.IsShowPrompt == 1) {
                DateTime savedTime;
                if(!string.IsNullOrEmpty(showPrompt.Time)&& DateTime.TryParse(showPrompt.Time,out savedTime)){
                    if( (DateTime.Now-savedTime).TotalDays>=1){
                        return true;
                    }
                }
                return false;
            }
            // A record never marked as shown (IsShowPrompt other than 1) always allows the prompt.
            return true;
        }
    }
    [XmlNodeAttribute( "IsShowResolutionPrompt", "ShowPrompt" )]
    public class ShowPrompt {
        [XmlAttribute]
        public int IsShowPrompt { get; set; }
        [XmlAttribute]
        public string Time { get; set; }
        [XmlAttribute]
        public string Id {
            get {
                // Constant, so every ShowPrompt record carries the same Id.
                return "UserShowPrompt";
            }
        }
    }
}
