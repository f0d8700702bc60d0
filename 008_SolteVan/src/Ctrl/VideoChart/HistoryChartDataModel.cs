/*
 * Holds one chart series for an object and meter pair. The data list is trimmed to the newest 100
 * entries, and MinValue and MaxValue notify bindings on every set. Clone copies only the
 * identifying text fields.
 */
using GARNOVIA.Common;
using FenroRen.ObjM.JsObj;
using SolteVan.Ctrl.StyleExtends;
using System.Collections.ObjectModel;

namespace SolteVan.Ctrl.VideoChart
{
    public class HistoryChartDataModel : CanNotifyPropertyChanged
    {
        /// <summary>
        /// 显示项的最大个数
        /// </summary>
        const int playMaxItemCount = 100;

        public string ObjId { get; set; }
        public int CurrentPlayIndex { get; set; }
        public string MeteId { get; set; }
        /// <summary>
        /// Example: ObjId "A1" and MeteId "7" give "A1-7". A null part becomes empty in the
        /// concatenation.
        /// </summary>
        public string Key { get { return ObjId + "-" + MeteId; } }
        /// <summary>
        /// 设备数据列表
        /// </summary>
        public ObservableCollection<JsObjData> DataView { get; set; }
        /// <summary>
        /// 标题名称
        /// </summary>
        public string TitleName { get; set; }
        /// <summary>
        /// Starts at 100 with MinValue at 0, so the axis has a range before UpdateMinMaxValue is
        /// called.
        /// </summary>
        private double _maxValue = 100;
        public double MaxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                Notify("MaxValue");
            }
        }
        private double _minValue;
        public double MinValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                Notify("MinValue");
            }
        }

        public HistoryChartDataModel()
        {
            DataView = new ObservableCollection<JsObjData>();
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public HistoryChartDataModel Clone()
        {
            // The clone gets a new empty DataView, CurrentPlayIndex 0, MinValue 0 and MaxValue
            // 100; only ObjId, MeteId and TitleName carry over.
            return new HistoryChartDataModel()
            {
                ObjId = this.ObjId,
                MeteId = this.MeteId,
                TitleName = this.TitleName
            };
        }

        /// <summary>
        /// 数据列表添加数据
        /// </summary>
        /// <param name="objData"></param>
        public void AddData(JsObjData objData)
        {
            // Appends first and then drops from the front. With 100 items, adding a 101st removes
            // the oldest, leaving 100 with the newest last. Each add and removal raises its own
            // collection change.
            DataView.Add(objData);
            while (DataView.Count > playMaxItemCount)
            {
                DataView.RemoveAt(0);
            }
        }
        /// <summary>
        /// 设置最大值，最小值
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        public void UpdateMinMaxValue(double minValue, double maxValue)
        {
            // MinValue is set first, and each setter notifies separately, so a listener can
            // briefly see the new minimum paired with the old maximum.
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }
}
