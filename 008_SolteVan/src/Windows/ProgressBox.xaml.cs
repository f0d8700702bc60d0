/*
 * Shows a modal, draggable progress dialog while a handler runs on a long-running background task,
 * keeping at most one dialog in the static progressBox field. The Show overloads run a single
 * ProgressHandler call, while LoadPageData calls LoadDataHandler once per page and advances the
 * progress by one per page. When the handler returns or throws, the task calls the static
 * Completed, which sets DialogResult on the UI thread and so ends ShowDialog. The stop buttons and
 * the window's Closing event ask for confirmation and, if given, call CancelHandler and close the
 * dialog with a false result; the paged loop pauses while the question is open.
 */
using TelsaFen.Common;
using SolteVan.Ctrl;
using System;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Windows
{
    /// <summary>
    /// ProgressBox.xaml 的交互逻辑
    /// </summary>
    public partial class ProgressBox : Window
    {
        public System.Action<ProgressInfo> ProgressHandler;
        public System.Action<DataPageInfo> LoadDataHandler;
        public System.Action CancelHandler;
        private ProgressInfo progressInfo;

        public DataPageInfo PageInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Shared between the UI thread, which sets it in StopTask, and the paged load loop, which
        /// polls it between pages.
        /// </summary>
        private enum ProgreessStatus : byte
        {
            Progreessing = 1,
            Canceling = 2,
            Canceled = 3
        }

        /// <summary>
        /// The dialog currently shown. Show does nothing while it is set, and Completed and the
        /// cancel paths clear it.
        /// </summary>
        private static ProgressBox progressBox;
        private bool isLoaded = false;

        private ProgreessStatus progreessStatus;

        public ProgressBox(ProgressInfo progressInfo)
        {
            InitializeComponent();
            this.progressInfo = progressInfo;
            this.DataContext = this.progressInfo;
            progreessStatus = ProgreessStatus.Progreessing;

            // With no total there is nothing to count against, so the numeric progress is hidden
            // and the bar runs indeterminate.
            if (progressInfo.TotalValue == 0)
            {
                spProgress.Visibility = Visibility.Hidden;
                processBar.IsIndeterminate = true;
            }

            // The background work starts from Loaded, after the dialog is shown. The isLoaded
            // check in OnWindowLoad keeps a repeated Loaded event from starting it twice.
            this.Loaded += new RoutedEventHandler((sender, e) =>
                    {
                        OnWindowLoad();
                    }
                );

            this.Closing += new System.ComponentModel.CancelEventHandler(ProgressBox_Closing);

            this.MouseLeftButtonDown += (sender, e) =>
                {
                    DragMove();
                };
        }

        public ProgressBox(ProgressInfo progressInfo, System.Action<ProgressInfo> progressHandler)
            : this(progressInfo)
        {
            this.ProgressHandler = progressHandler;
        }

        public ProgressBox(ProgressInfo progressInfo, System.Action<ProgressInfo> progressHandler, System.Action stopHandler)
            : this(progressInfo, progressHandler)
        {
            this.CancelHandler = stopHandler;
        }

        #region Private Method

        /// <summary>
        /// 启动线程
        /// </summary>
        private void StarTask()
        {
            Task task = new Task(() =>
                {
                    if (this.ProgressHandler != null)
                    {
                        System.Threading.Thread.Sleep(50);
                        try
                        {
                            this.ProgressHandler(progressInfo);
                            // Completed is called on both paths, so the dialog closes even when
                            // the handler throws; the error message follows the close.
                            Completed();
                        }
                        catch (Exception ex)
                        {
                            Completed();
                            MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey283"), ex);
                        }
                    }
                }, TaskCreationOptions.LongRunning);
            task.Start();
        }

        /// <summary>
        /// 启动加载数据任务
        /// </summary>
        private void StartLoadDataTask()
        {
            Task task = new Task(() =>
                {
                    if (this.LoadDataHandler != null)
                    {
                        System.Threading.Thread.Sleep(50);
                        try
                        {
                            var pInfo = new DataPageInfo();
                            // Only the query condition is copied, and page size and page number
                            // are set for each page. The handler therefore gets its own
                            // DataPageInfo rather than the caller's.
                            pInfo.QueryCondition = this.PageInfo.QueryCondition;
                            for (int i = 1; i <= this.PageInfo.TotalPage; i++)
                            {
                                // While StopTask's question is open the status is Canceling, so
                                // the loop waits here instead of loading more pages.
                                while (this.progreessStatus == ProgressBox.ProgreessStatus.Canceling)       //阻塞，直到状态不再为Canceling
                                {
                                    System.Threading.Thread.Sleep(50);
                                }

                                // Stops on a confirmed cancel, or when the handler itself has set
                                // IsCanceled on the page info it was given.
                                if (this.progreessStatus == ProgressBox.ProgreessStatus.Canceled || pInfo.IsCanceled)
                                {
                                    break;
                                }

                                pInfo.PageSize = this.PageInfo.PageSize;
                                pInfo.CurrentPage = i;
                                this.LoadDataHandler(pInfo);
                                // One step per page matches TotalValue = TotalPage set in
                                // LoadPageData. For 3 pages, the handler gets CurrentPage 1, 2 and
                                // 3, and the progress moves by 3.
                                this.progressInfo.IncreaseProgress(1);
                                System.Threading.Thread.Sleep(10);
                            }
                            System.Threading.Thread.Sleep(100);
                            Completed();
                        }
                        catch (Exception ex)
                        {
                            Completed();
                            MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey284"), ex);
                        }
                    }
                }, TaskCreationOptions.LongRunning);
            task.Start();
        }

        /// <summary>
        /// 停止异步操作数据操作
        /// </summary>
        private void StopTask()
        {
            // Canceling is set before the question so the paged loop pauses while the user
            // decides.
            this.progreessStatus = ProgreessStatus.Canceling;
            if (MsgBox.Question(TelsaFen.Common.IsFitLanguageService.GetString("LNG_ConfirmStopTask")) == MessageBoxResult.Yes)
            {
                this.progreessStatus = ProgreessStatus.Canceled;
                if (this.CancelHandler != null)
                {
                    this.CancelHandler();
                }

                // This reads this window's own result, since Completed may already have cleared
                // the static instance.
                if (!this.DialogResult.HasValue)
                {
                    // Setting DialogResult on the modal dialog ends ShowDialog. Because it now has
                    // a value, the Closing handler skips its own confirmation.
                    this.DialogResult = false;
                    this.Close();

                }
                progressBox = null;
            }
            else
            {
                // On No, the loop resumes with the page it stopped before.
                this.progreessStatus = ProgreessStatus.Progreessing;
            }
        }

        #endregion

        void btnButton1_Click(object sender, RoutedEventArgs e)
        {
            StopTask();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            StopTask();
        }

        void ProgressBox_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A DialogResult that is already set means the close came from Completed or StopTask,
            // so only other closes are confirmed here.
            if (!this.DialogResult.HasValue)
            {
                if (MsgBox.Question(TelsaFen.Common.IsFitLanguageService.GetString("LNG_ConfirmStopTask")) == MessageBoxResult.Yes)
                {
                    if (this.CancelHandler != null)
                    {
                        CancelHandler();
                    }
                    this.DialogResult = false;
                    if (progressBox == this)
                    {
                        progressBox = null;
                    }
                }
                else
                {
                    // Answering No keeps the dialog open and the work running.
                    e.Cancel = true;
                }
            }
        }

        public static void Show(ProgressInfo progressInfo, System.Action<ProgressInfo> progressHandler, System.Action stopHandler)
        {
            // A call made while another dialog is tracked is ignored.
            if (progressBox == null)
            {
                progressBox = new ProgressBox(progressInfo, progressHandler, stopHandler);
                progressBox.Owner = TelsaFen.Common.ControlExtend.GetCurrentActiveWindow();
                progressBox.ShowDialog();
            }
        }

        public static void Show(ProgressInfo progressInfo, System.Action<ProgressInfo> progressHandler)
        {
            if (progressBox == null)
            {
                progressBox = new ProgressBox(progressInfo, progressHandler);
                progressBox.Owner = TelsaFen.Common.ControlExtend.GetCurrentActiveWindow();
                progressBox.ShowDialog();
            }
        }

        public static void LoadPageData(string title, DataPageInfo pageInfo, System.Action<DataPageInfo> loadDataHandler, System.Action stopHandler)
        {
            if (pageInfo != null && loadDataHandler != null)
            {
                // Page counts above 500 are refused with a message, and nothing is loaded.
                if (pageInfo.TotalPage > 500)
                {
                    MsgBox.Information(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey285"));
                    return;
                }

                var progressInfo = new ProgressInfo()
                {
                    Title = title,
                    Message = title,
                    TotalValue = pageInfo.TotalPage
                };

                // The single-argument constructor is used and the handlers are assigned
                // afterwards. Setting PageInfo makes OnWindowLoad choose the paged load.
                progressBox = new ProgressBox(progressInfo);
                progressBox.PageInfo = pageInfo;
                progressBox.LoadDataHandler = loadDataHandler;
                progressBox.CancelHandler = stopHandler;
                progressBox.Owner = TelsaFen.Common.ControlExtend.GetCurrentActiveWindow();
                progressBox.ShowDialog();
            }
        }

        /// <summary>
        /// Called from the background task, so the dialog is reached only through its Dispatcher.
        /// Invoke at Send priority runs the close before this call returns.
        /// </summary>
        public static void Completed()
        {
            if (progressBox != null)
            {
                System.Threading.Thread.Sleep(10);
                progressBox.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new System.Action(() =>
                {
                    // Checked again inside the dispatched call, because StopTask or the Closing
                    // handler may have cleared the field in the meantime.
                    if (progressBox != null)
                    {
                        if (!progressBox.DialogResult.HasValue)
                        {
                            // Setting true ends ShowDialog for the caller; a result already set by
                            // a cancel is left as it is.
                            progressBox.DialogResult = true;
                            progressBox = null;
                        }
                    }

                }));
            }
        }

        private void OnWindowLoad()
        {
            if (!this.isLoaded)
            {
                this.isLoaded = true;
                if (this.PageInfo == null)
                {
                    StarTask();
                }
                else
                {
                    StartLoadDataTask();
                }
            }
        }
    }
}
