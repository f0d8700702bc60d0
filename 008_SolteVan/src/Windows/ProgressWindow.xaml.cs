/*
 * Runs ProgressFunc on a thread-pool task once the window has loaded, passing it the ProgressModel
 * that is also the window's DataContext. The function updates the model's Message and Value, whose
 * change notifications drive the bindings, and it can reach the window through the model's Window
 * property. Exceptions it throws are logged and not rethrown.
 */
using GARNOVIA.Common;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Windows
{
    /// <summary>
    /// 进度条。委托方法在后台线程中执行。
    /// </summary>
    public partial class ProgressWindow : Window
    {
        public Func<ProgressModel, bool> ProgressFunc;
        private ProgressModel dataContext;

        public ProgressWindow(ProgressModel model)
        {
            InitializeComponent();
            dataContext = model;
            this.DataContext = dataContext;
            // Gives the background function a reference back to this window through the model.
            model.Window = this;
            this.Loaded += new RoutedEventHandler(ProgressWindow_Loaded);
        }

        private void ProgressWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (ProgressFunc != null)
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        ProgressFunc.Invoke(dataContext);
                    }
                    catch (Exception ex)
                    {

                        TelsaFen.Common.LogHelper.Exception(this, ex);
                    }
                }
                );
            }
        }
    }

    public class ProgressModel : CanNotifyPropertyChanged
    {
        private string message;
        private double pValue;

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                // The name passed must match the property name for bindings to refresh.
                this.Notify("Message");
            }
        }
        public double Value
        {
            get { return pValue; }
            set
            {
                pValue = value;
                this.Notify("Value");
            }
        }

        public Window Window { get; set; }
    }
}
