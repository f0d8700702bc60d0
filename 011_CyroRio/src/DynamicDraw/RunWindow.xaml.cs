/*
 * Shows a read-only flowchart designer that loads its chart from a temporary file while a waiting
 * indicator is visible. The constructor shows the indicator, switches the designer out of edit
 * mode and sizes the window. When the waiting box fires Loaded, a background task starts the load,
 * and LoadFromFile moves the work onto the designer's dispatcher. Open instead passes an XML root
 * straight to the designer.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;

namespace DynamicDraw
{
    /// <summary>
    /// 运行窗口
    /// </summary>
    public partial class RunWindow : SolteVan.Ctrl.IsFitWindow
    {
        private string stationId;
        /// <summary>
        /// Lets waitingBox_Loaded start the load only once, even if the Loaded event fires again.
        /// </summary>
        private bool hasLoaded = false;
        private string loadFilePath;

        public RunWindow(string tempfile, string stationId)
        {
            InitializeComponent();
            this.waitingBox.ShowWaiting();
            loadFilePath = tempfile;
            this.stationId = stationId;
            MyDesigner_RUN.IsEditMode = false;
            InitWebBrowser();
            SetWindowSize();
        }

        private void waitingBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (!hasLoaded)
            {
                hasLoaded = true;
                Task task = new Task(delegate {
                    // While this background thread sleeps, the UI thread stays free until the load
                    // is queued onto it.
                    System.Threading.Thread.Sleep(100);
                    this.LoadFromFile(loadFilePath);
                });
                task.Start();
            }
        }

        #region 浏览器初始化

        /// <summary>
        /// 初始化WEB浏览控件
        /// </summary>
        private void InitWebBrowser()
        {
        }

        /// <summary>
        /// 加载WEB浏览器配置
        /// </summary>
        private void LoadWebConfiguration()
        {
        }

        /// <summary>
        /// 设置窗口大小
        /// </summary>
        private void SetWindowSize()
        {
            // The window takes 80% of the work area, so a 1920x1040 work area gives a 1536x832
            // window.
            this.Width = SystemParameters.WorkArea.Width * 0.8;
            this.Height = SystemParameters.WorkArea.Height * 0.8;
        }
        #endregion

        /// <summary>
        /// 从文件加载流程图
        /// </summary>
        /// <param name="fileName">文件名</param>
        public void LoadFromFile(string fileName)
        {
            // This runs on the background task's thread, so the designer is reached only through
            // its dispatcher.
            this.MyDesigner_RUN.Dispatcher.BeginInvoke(new Action(() => {
                try
                {
                    this.MyDesigner_RUN.LoadFromTmpFile(fileName);
                }
                catch
                {
                }
                // Runs whether the load succeeds or throws, so the waiting box is hidden in both
                // cases.
                this.waitingBox.HideWaiting();
            }));
        }

        //运行
        public void Open(XElement root)
        {
            MyDesigner_RUN.Open(root);
        }
    }
}
