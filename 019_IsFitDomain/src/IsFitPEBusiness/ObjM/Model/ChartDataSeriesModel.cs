/*
 * Groups a collection of chart points under one series key and legend title. When the title or the
 * point collection is set, the property name is passed to the inherited Notify.
 */
using IsFitDomain.Model;
using GARNOVIA.Common;
using System.Collections.ObjectModel;

namespace IsFitPEBusiness.ObjM.Model
{
    public class ChartDataSeriesModel : CanNotifyPropertyChanged
    {
        /// <summary>
        ///作图数据表分系列,Identify为系列的唯一标识
        /// </summary>
        public string Identify { get; set; }
        private string titleName;
        /// <summary>
        /// 图例标题，用来区分系列
        /// </summary>
        public string TitleName
        {
            get { return titleName; }
            set { titleName = value; Notify("TitleName"); }
        }

        private ObservableCollection<ChartDataModel> chartData;

        public ObservableCollection<ChartDataModel> ChartData
        {
            get { return chartData; }
            set { chartData = value; Notify("ChartData"); }
        }

        public ChartDataSeriesModel()
        {
            this.ChartData = new ObservableCollection<ChartDataModel>();
        }

        /// <summary>
        /// Announces ChartData again without replacing the collection, for callers that need
        /// bindings to read it anew.
        /// </summary>
        public void OnDataChanged()
        {
            Notify("ChartData");
        }
    }
}
