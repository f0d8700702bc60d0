/*
 * Holds the display state of a scan run and raises a change notification for every shown value.
 * The constructor records the total item count and the property paths for name and image.
 * UpdateScanItem advances the item counter and reads those properties from each item.
 * UpdateScanProgress turns that counter into a percentage, so it reflects only items already
 * passed to UpdateScanItem. UpdateTime reports the time since construction, and UpdateScanInfo
 * keeps a rolling log of recent messages.
 */
using GARNOVIA.Common;
using TelsaFen.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SolteVan.Ctrl
{
    public class ScanInfo : CanNotifyPropertyChanged
    {
        /// <summary>
        /// Set when the object is created, so every elapsed time is measured from construction.
        /// </summary>
        private DateTime time = DateTime.Now;
        private string timeInfo;
        private List<string> lstScanInfo = new List<string>();
        private int scanItemCount;
        /// <summary>
        /// Starts at 0 and is incremented before use, so the first item is numbered 1.
        /// </summary>
        private int currentScanIndex = 0;
        private object currentScanItem;

        private string displayMemberPath;
        private string imgPath;
        private string scanAngle;
        private string singleProgress;
        private string scanCount;
        private string scanTitle;
        private string scanProgress;
        private string name;
        private string imgUrl;
        private string seq;
        private string scanMessage;

        public string TimeInfo
        {
            get { return timeInfo; }
            set { timeInfo = value; Notify("TimeInfo"); }
        }

        public string ScanAngle
        {
            get { return scanAngle; }
            set { scanAngle = value; Notify("ScanAngle"); }
        }

        public string SingleProgress
        {
            get { return singleProgress; }
            set { singleProgress = value; Notify("SingleProgress"); }
        }

        public string ScanCount
        {
            get { return scanCount; }
            set { scanCount = value; Notify("ScanCount"); }
        }

        public string ScanTitle
        {
            get { return scanTitle; }
            set { scanTitle = value; Notify("ScanTitle"); }
        }

        public string ScanProgress
        {
            get { return scanProgress; }
            set { scanProgress = value; Notify("ScanProgress"); }
        }

        public string Name
        {
            get { return name; }
            set { name = value; Notify("Name"); }
        }

        public string ImgUrl
        {
            get { return imgUrl; }
            set { imgUrl = value; Notify("ImgUrl"); }
        }

        public string Seq
        {
            get { return seq; }
            set { seq = value; Notify("Seq"); }
        }

        public string ScanMessage
        {
            get { return scanMessage; }
            set { scanMessage = value; Notify("ScanMessage"); }
        }

        public ScanInfo(int itemCount, string displayMemberPath, string imgPath)
        {
            this.scanItemCount = itemCount;
            this.ScanProgress = IsFitLanguageService.GetString("LNG_CustomKey164");
            this.displayMemberPath = displayMemberPath;
            this.imgPath = imgPath;
        }

        public void UpdateTime(double progressValue, double angle, int scanCount)
        {
            TimeSpan ts1 = DateTime.Now - this.time;
            // Uses the TimeSpan components, so whole days are dropped. Milliseconds are padded to
            // only two digits: 5 ms shows "05", but 123 ms shows "123".
            this.TimeInfo = string.Format("{0}:{1}:{2}.{3}", ts1.Hours.ToString().PadLeft(2, '0'), ts1.Minutes.ToString().PadLeft(2, '0'), ts1.Seconds.ToString().PadLeft(2, '0'), ts1.Milliseconds.ToString().PadLeft(2, '0'));
            // progressValue is a fraction, so 0.4567 becomes "45.67%".
            this.SingleProgress = (progressValue * 100).ToString("0.00") + "%";
            this.ScanAngle = angle.ToString("0.0");
            this.ScanCount = scanCount.ToString();
        }

        public void UpdateScanItem(object obj)
        {
            this.currentScanIndex++;
            this.Name = ReflexHelper.GetPropertyValue(obj, displayMemberPath);
            this.ImgUrl = ReflexHelper.GetPropertyValue(obj, imgPath);

            this.ScanTitle = IsFitLanguageService.GetString("LNG_CustomKey165") + Name + ")";
            this.currentScanItem = obj;
            // With 10 items, the third call gives the prefix followed by "10-3".
            this.Seq = IsFitLanguageService.GetString("LNG_SerialNumM") + this.scanItemCount
                + "-" + this.currentScanIndex;
        }

        public void UpdateScanProgress()
        {
            // With 3 of 8 items done, 300 / 8.0 gives "37.50". The cast to double keeps the
            // fraction. With zero items, the result is NaN.
            this.ScanProgress = IsFitLanguageService.GetString("LNG_CustomKey166") 
                + ((this.currentScanIndex * 100) / (double)this.scanItemCount).ToString("0.00") + "%";
        }

        public void UpdateScanInfo(string scanInfo)
        {
            this.lstScanInfo.Add(scanInfo);
            // Keeps at most six messages, dropping the oldest first.
            if (lstScanInfo.Count > 6)
            {
                this.lstScanInfo.RemoveAt(0);
            }

            // Oldest message comes first and newest last, one per line.
            this.ScanMessage = string.Join("\r\n", this.lstScanInfo);
        }
    }
}
