// Stand-in for the report engine GrapeCity ActiveReports (namespace GrapeCity.ActiveReports): a
// section report keeps the sections, controls, fields and page settings that the code gives it and
// loads or saves them as a layout file. Run reads the bound records into the fields one by one and
// raises the report events; it lays out and renders no pages, so PageStart/PageEnd are not raised
// and the document stays empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using DDCssLib;
using GrapeCity.ActiveReports.Data;
using GrapeCity.ActiveReports.Document;
using GrapeCity.ActiveReports.Document.Section;
using GrapeCity.ActiveReports.SectionReportModel;

namespace GrapeCity.ActiveReports
{
    public class SectionReport : Component, ISupportInitialize
    {
        private volatile bool stopped;

        public delegate void FetchEventHandler(object sender, FetchEventArgs eArgs);

        /// <summary>
        /// 取数据事件参数；EOF 置为 true 结束取数据
        /// </summary>
        public class FetchEventArgs : EventArgs
        {
            public bool EOF { get; set; }
        }

        public event EventHandler ReportStart;

        public event EventHandler DataInitialize;

        public event FetchEventHandler FetchData;

        public event EventHandler PageStart;

        public event EventHandler PageEnd;

        public event EventHandler ReportEnd;

        /// <summary>
        /// 报表的段，按加入的顺序
        /// </summary>
        public Collection<SectionReportModel.Section> Sections { get; } = new Collection<SectionReportModel.Section>();

        public FieldCollection Fields { get; } = new FieldCollection();

        public FieldCollection CalculatedFields { get; } = new FieldCollection();

        public PageSettings PageSettings { get; } = new PageSettings();

        public Collection<StyleSheetRule> StyleSheet { get; } = new Collection<StyleSheetRule>();

        public SectionDocument Document { get; } = new SectionDocument();

        /// <summary>
        /// 打印宽度（英寸）
        /// </summary>
        public float PrintWidth { get; set; }

        public bool MasterReport { get; set; }

        /// <summary>
        /// 绑定的数据：列表、DataTable 等（IListSource/IEnumerable），每项一条记录
        /// </summary>
        public object DataSource { get; set; }

        public void Run()
        {
            Run(false);
        }

        /// <summary>
        /// ReportStart, then the fields of the records' columns are added and DataInitialize is
        /// raised; each record fills the fields and raises FetchData until the records end, a
        /// handler sets EOF or Stop is called; then ReportEnd.
        /// </summary>
        public void Run(bool syncDocument)
        {
            stopped = false;
            List<object> records = GetRecords();
            ReportStart?.Invoke(this, EventArgs.Empty);
            if (records.Count > 0)
            {
                foreach (PropertyDescriptor column in TypeDescriptor.GetProperties(records[0]))
                {
                    if (!Fields.Contains(column.Name))
                    {
                        Fields.Add(column.Name);
                    }
                }
            }
            DataInitialize?.Invoke(this, EventArgs.Empty);
            foreach (object record in records)
            {
                if (stopped)
                {
                    break;
                }
                foreach (PropertyDescriptor column in TypeDescriptor.GetProperties(record))
                {
                    if (Fields.Contains(column.Name))
                    {
                        Fields[column.Name].Value = column.GetValue(record);
                    }
                }
                FetchEventArgs args = new FetchEventArgs();
                FetchData?.Invoke(this, args);
                if (args.EOF)
                {
                    break;
                }
            }
            ReportEnd?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 停止报表生成（任意线程）
        /// </summary>
        public void Stop()
        {
            stopped = true;
        }

        /// <summary>
        /// The designer code brackets its settings with BeginInit/EndInit; the stand-in applies
        /// each setting at once, so there is nothing to defer.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        public void LoadLayout(string fileName)
        {
            using (XmlReader reader = XmlReader.Create(fileName))
            {
                LoadLayout(reader);
            }
        }

        public void LoadLayout(XmlReader reader)
        {
            LayoutFile.Load(this, reader);
        }

        public void SaveLayout(XmlWriter writer)
        {
            LayoutFile.Save(this, writer);
        }

        private List<object> GetRecords()
        {
            List<object> records = new List<object>();
            object source = DataSource is IListSource listSource ? listSource.GetList() : DataSource;
            if (source is IEnumerable items && !(source is string))
            {
                foreach (object item in items)
                {
                    records.Add(item);
                }
            }
            return records;
        }
    }

    /// <summary>
    /// 控件内边距（点）
    /// </summary>
    public struct PaddingEx
    {
        public PaddingEx(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }

        public int Top { get; }

        public int Right { get; }

        public int Bottom { get; }
    }

    /// <summary>
    /// A page report made from its definition file (.rdlx).
    /// </summary>
    public class PageReport : Component
    {
        public PageReport(System.IO.FileInfo definitionFile)
        {
            if (!definitionFile.Exists)
            {
                throw new System.IO.FileNotFoundException("report definition not found", definitionFile.FullName);
            }
        }
    }

    public delegate void LocateDataSourceEventHandler(object sender, LocateDataSourceEventArgs args);

    /// <summary>
    /// Asks for the data of a data set of a page report.
    /// </summary>
    public class LocateDataSourceEventArgs : EventArgs
    {
        internal LocateDataSourceEventArgs(string dataSourceName, string dataSetName)
        {
            DataSourceName = dataSourceName;
            DataSetName = dataSetName;
        }

        public string DataSourceName { get; }

        public string DataSetName { get; }

        public object Data { get; set; }
    }
}
