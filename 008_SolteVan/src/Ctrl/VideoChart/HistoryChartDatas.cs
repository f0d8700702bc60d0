/*
 * Replays stored readings of several chart series in time order so they can be charted as a moving
 * timeline. AddData collects each series' readings and a sorted, distinct list of all reading
 * times. MoveNext then steps all series forward together: it finds the earliest pending reading
 * and appends every reading within one second of it to its series' view. SetCurrentTime seeks by
 * moving each series' play index and trimming views. GetDataRange splits the collected times into
 * separate periods wherever the data has long gaps. A lock shared by seeking and stepping
 * serialises their changes to the play indexes.
 */
using FenroRen.ObjM;
using FenroRen.ObjM.JsObj;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace SolteVan.Ctrl.VideoChart
{
    public class HistoryChartDatas
    {
        public ObservableCollection<HistoryChartDataModel> ChartDataSource { get; set; }
        public Dictionary<HistoryChartDataModel, List<JsObjData>> HistoryData { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// Held by SetCurrentTime and by the index-advancing step of MoveNext, so a seek and a step
        /// never move CurrentPlayIndex at the same time.
        /// </summary>
        private object objLocker = new object();
        /// <summary>
        /// This is the number of series the caller announced. MoveNext waits until HistoryData
        /// holds that many series.
        /// </summary>
        private int chartCount;
        /// <summary>
        /// Holds every accepted reading time across all series, kept distinct and ascending;
        /// GetDataRange uses it.
        /// </summary>
        private List<DateTime> lstTimes;

        /// <summary>
        /// The models are not stored here. Their indexes and views are only reset, and each series
        /// joins HistoryData when AddData is first called for it.
        /// </summary>
        public HistoryChartDatas(List<HistoryChartDataModel> lstHistoryChartModel, DateTime startTime, DateTime endTime)
        {
            this.StartTime = startTime;
            this.EndTime = endTime;
            this.chartCount = lstHistoryChartModel.Count;
            this.ChartDataSource = new ObservableCollection<HistoryChartDataModel>();
            this.HistoryData = new Dictionary<HistoryChartDataModel, List<JsObjData>>();
            this.lstTimes = new List<DateTime>();
            foreach (var item in lstHistoryChartModel)
            {
                item.CurrentPlayIndex = 0;
                item.DataView.Clear();
            }
        }

        public void AddData(HistoryChartDataModel chartDataModel, List<JsObjData> lstData)
        {
            // A null list adds no entry for the series. MoveNext then keeps returning its
            // not-ready date until this series gets data.
            if (lstData != null)
            {
                if (!this.HistoryData.ContainsKey(chartDataModel))
                {
                    HistoryData[chartDataModel] = new List<JsObjData>();
                }

                foreach (var item in lstData)
                {
                    // Readings dated in the year 2000 or earlier are dropped. They don't enter the
                    // series list or the time list.
                    if (item.reportTime.Year > 2000)
                    {
                        HistoryData[chartDataModel].Add(item);
                        lstTimes.Add(item.reportTime);
                    }
                }

                // The whole time list is re-deduplicated and re-sorted after every call, so calls
                // for different series can come in any order.
                lstTimes = lstTimes.Distinct().OrderBy(item => item).ToList();
            }
        }

        public void SetCurrentTime(DateTime dt)
        {
            lock (objLocker)
            {
                int i = 0;
                bool isNeedClear = false;
                // For each series, the index moves to the first reading later than dt. A series
                // with no reading after dt keeps its current index.
                foreach (var item in this.HistoryData)
                {
                    i = 0;
                    isNeedClear = false;
                    foreach (var jsobj in item.Value)
                    {
                        if (Convert.ToDateTime(jsobj.reportTime) > dt)
                        {
                            item.Key.CurrentPlayIndex = i;
                            isNeedClear = true;
                            break;
                        }
                        i++;
                    }

                    if (isNeedClear)
                    {
                        // When any series seeks back, readings later than dt are removed from
                        // every shown series' view, not only from that series.
                        foreach (var chartDataModel in this.ChartDataSource)
                        {
                            for (int j = chartDataModel.DataView.Count - 1; j >= 0; j--)
                            {
                                if (Convert.ToDateTime(chartDataModel.DataView[j].reportTime) > dt)
                                {
                                    chartDataModel.DataView.RemoveAt(j);
                                }
                            }
                        }
                    }
                }
            }
        }

        public DateTime? MoveNext()
        {
            // The fixed early date returned here differs from the null returned at the end.
            // Callers can tell "not loaded yet" from "finished".
            if (this.HistoryData.Count < chartCount || !HasData())
            {
                return new DateTime(2000, 1, 1);
            }

            // Playback counts as complete once every series has moved past its last index, so the
            // final reading of each series has already been emitted.
            if (IsPlayCompleted())
            {
                return null;
            }

            DateTime? minTime = null;
            List<JsObjData> lstJsObjData = new List<JsObjData>();
            foreach (var item in this.HistoryData)
            {
                if (item.Key.CurrentPlayIndex < item.Value.Count)
                {
                    lstJsObjData.Add(item.Value[item.Key.CurrentPlayIndex]);
                }
            }

            if (lstJsObjData.Count > 0)
            {
                // The earliest of the current readings across all unfinished series becomes this
                // step's time.
                minTime = lstJsObjData.Min(item => Convert.ToDateTime(item.reportTime));
            }

            if (minTime != null)
            {
                Dictionary<HistoryChartDataModel, JsObjData> dicData;
                lock (objLocker)
                {
                    dicData = new Dictionary<HistoryChartDataModel, JsObjData>();
                    foreach (var item in this.HistoryData)
                    {
                        if (item.Key.CurrentPlayIndex < item.Value.Count)
                        {
                            JsObjData jsObjData = item.Value[item.Key.CurrentPlayIndex];
                            // Every series whose current reading falls within one second of the
                            // minimum advances. For example, with A at 10:00:00, B at 10:00:01 and
                            // C at 10:00:05, the minimum is 10:00:00: A and B advance, and C
                            // waits.
                            if (Convert.ToDateTime(jsObjData.reportTime) <= minTime.Value.AddSeconds(1))
                            {
                                item.Key.CurrentPlayIndex = item.Key.CurrentPlayIndex + 1;
                                dicData[item.Key] = jsObjData;
                            }
                        }
                    }
                }

                foreach (var item in dicData)
                {
                    // A series appears in ChartDataSource only once it first emits a reading.
                    if (!this.ChartDataSource.Contains(item.Key))
                    {
                        this.ChartDataSource.Add(item.Key);
                    }
                    item.Key.AddData(item.Value);
                    // Bounds are recomputed from all shown series after each append, so every
                    // chart shares one value axis range.
                    var tuple = GetMaxMinValue();
                    item.Key.UpdateMinMaxValue(tuple.Item1, tuple.Item2);
                }

                return minTime;
            }

            return null;
        }

        public bool HasData()
        {
            bool isHasData = false;
            foreach (var item in this.HistoryData)
            {
                if (item.Value.Count > 0)
                {
                    isHasData = true;
                    break;
                }
            }
            return isHasData;
        }

        /// <summary>
        /// Splits the sorted times into periods wherever two neighbouring times are more than 40
        /// minutes apart. Each period runs from its first time to the time just before the gap.
        /// </summary>
        public List<DataRange> GetDataRange()
        {
            List<DataRange> lstRange = new List<DataRange>();
            DateTime? tempStart = null;
            DateTime? preTime = null;
            for (int i = 0; i < lstTimes.Count; i++)
            {
                if (preTime == null)
                {
                    tempStart = lstTimes[i];
                }
                else
                {
                    if ((lstTimes[i] - preTime.Value).TotalMinutes > 40 || i == lstTimes.Count - 1)
                    {
                        DataRange range = new DataRange()
                        {
                            StartTime = tempStart.Value,
                            EndTime = preTime.Value,
                        };

                        // A period shorter than 10 minutes is widened by 5 minutes on each side.
                        // For example, 10:00–10:04 becomes 09:55–10:09.
                        if ((range.EndTime - range.StartTime).TotalMinutes < 10)
                        {
                            range.StartTime = range.StartTime.AddMinutes(-5);
                            range.EndTime = range.EndTime.AddMinutes(5);
                        }

                        lstRange.Add(range);
                        tempStart = lstTimes[i];
                    }
                }

                preTime = lstTimes[i];
            }

            // When no period was closed, as with a single time, one range from the first collected
            // time to the last visited time is returned unwidened.
            if (lstTimes.Count > 0 && lstRange.Count == 0)
            {
                DataRange range = new DataRange()
                {
                    StartTime = tempStart.Value,
                    EndTime = preTime.Value,
                };

                lstRange.Add(range);
            }


            return lstRange;
        }

        private bool IsPlayCompleted()
        {
            bool isplayCompleted = true;
            // An empty HistoryData counts as completed, but MoveNext returns earlier in that case.
            foreach (var item in this.HistoryData)
            {
                if (item.Key.CurrentPlayIndex < item.Value.Count)
                {
                    isplayCompleted = false;
                    break;
                }
            }
            return isplayCompleted;
        }

        private Tuple<double, double> GetMaxMinValue()
        {
            double minValue = 0, maxValue = 0, dataValue = 0;
            if (this.ChartDataSource.Count == 1 && this.ChartDataSource[0].DataView.Count == 1)
            {
                if (double.TryParse(this.ChartDataSource[0].DataView[0].value, out dataValue))
                {
                    minValue = maxValue = dataValue;
                }
            }
            dataValue = 0;
            int i = 0;
            // Values that don't parse as double are skipped. If no value parses, the bounds start
            // at 0 and 0.
            foreach (var item in this.ChartDataSource)
            {
                foreach (var jsObj in item.DataView)
                {
                    if (double.TryParse(jsObj.value, out dataValue))
                    {
                        if (i == 0)
                        {
                            minValue = dataValue;
                            maxValue = dataValue;
                        }
                        minValue = minValue < dataValue ? minValue : dataValue;
                        maxValue = maxValue > dataValue ? maxValue : dataValue;
                        i++;
                    }
                }
            }

            // Padding is one tenth of the spread, but at least 1. Values 20 to 70 give (15, 75),
            // and 3 to 5 give (2, 6).
            double interval = (maxValue - minValue) / 10;
            if (interval < 1)
            {
                interval = 1;
            }
            minValue = minValue - interval;
            maxValue = maxValue + interval;

            return new Tuple<double, double>(minValue, maxValue);
        }
    }
}
