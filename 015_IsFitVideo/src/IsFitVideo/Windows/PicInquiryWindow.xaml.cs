/*
 * Lists screenshot files whose names are timestamps in the pattern yyyyMMddHHmmss, keeping those
 * inside an optional time range. It searches the subfolders of a pic folder under the working
 * directory and the files of the configured PicturePath. The query button runs BindingData on a
 * background task, which rebuilds listii and hands it to the list on the UI thread. The check-all,
 * export and preview handlers all work on that same listii. A waiting box covers each query and
 * export and is hidden once the work finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using SolteVan.Ctrl;
using System.IO;
using TelsaFen.Common;
using FenroRen.ObjM.JsObj;
using SolteVan.Helper;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Threading;
using Transitionals.Controls;
using Transitionals;

namespace IsFitVideo.Windows
{
    /// <summary>
    /// PicInquiryWindow.xaml
    /// </summary>
    public partial class PicInquiryWindow : IsFitWindow
    {
        /// <summary>
        /// Rebuilt by each BindingData call and null until the first query, which is why the
        /// check-all and export handlers test it for null.
        /// </summary>
        private List<ImageInfo> listii;
        public PicInquiryWindow()
        {
            
            InitializeComponent();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }



        private void picInquiry_Click(object sender, RoutedEventArgs e)
        {
            waitingbox.HintMessage = IsFitLanguageService.GetString("LNG_CustomKey2532");
            waitingbox.ShowWaiting();
            DateTime begin;
            // If a picker is left empty, the bound falls back to a fixed far-past or far-future
            // date, so a query with neither bound set lists every file whose name parses.
            if (BeginTime.SelectTime == null)
            {
                begin = new DateTime(2000, 01, 01);
            }
            else
            {
                begin = BeginTime.SelectTime.Value;
            }
            DateTime end;
            if (EndTime.SelectTime == null)
            {
                end = new DateTime(2200, 01, 01);
            }
            else
            {
                end = EndTime.SelectTime.Value;
            }
            // The scan runs off the UI thread; begin and end are plain values captured before the
            // task starts.
            Task.Factory.StartNew(() =>
            {

                BindingData(begin, end);
                btnPicInquiry.Dispatcher.Invoke(new Action(() =>
                {
                    waitingbox.HintMessage = IsFitLanguageService.GetString("LNG_CustomKey2533");
                }));
                // Keeps the finished hint visible for half a second before the box is hidden.
                System.Threading.Thread.Sleep(500);
                waitingbox.HideWaiting();
            });
        }

        public void BindingData(DateTime begin, DateTime end)
        {
            listii = new List<ImageInfo>();
            int id = 0;
            // Depends on the process's current directory, not the executable's folder.
            string strPath = Directory.GetCurrentDirectory() + "\\pic";//本次截图的图片路径

            // Skipped when the PicturePath text contains this path, for example when PicturePath
            // is this pic folder or a folder under it. Only files one level down, inside the pic
            // subfolders, are read; files placed directly in pic are not.
            if (!LocalInfoConfig.PicturePath.Contains(strPath) && Directory.Exists(strPath))
            {
                DirectoryInfo folder = new DirectoryInfo(@strPath);
                DirectoryInfo[] directories = folder.GetDirectories();
                #region 遍历地面站截图文件夹
                foreach (var item in directories)
                {
                    FileInfo[] files = item.GetFiles();
                    if (files != null)
                    {
                        foreach (FileInfo file in item.GetFiles())
                        {
                            // The name without its extension is parsed; a name with no dot is
                            // parsed whole.
                            string strName = Path.GetFileNameWithoutExtension(file.Name);
                            DateTime dt;
                            // Only names matching the 14-digit pattern exactly are kept, and any
                            // extra character fails the parse. The range test is strict, so a file
                            // stamped exactly at begin or end is left out.
                            bool result = DateTime.TryParseExact(strName, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out dt);
                            if (result && begin < dt && dt < end)
                            {
                                ImageInfo info = new ImageInfo();
                                // DirectoryInfo.ToString returns the path it was built from, so
                                // this joins folder, subfolder and file name into the full path.
                                info.activePricturePath = folder + "\\" + item.Name + "\\" + file.Name;
                                // dateTime gets the default value, not the parsed time dt.
                                info.dateTime = new DateTime();
                                info.Name = file.Name;
                                info.IsCheck = false;
                                // The ids keep counting into the second block, so they run from 1
                                // across both folders without repeating.
                                id = id + 1;
                                info.id = id;
                                listii.Add(info);
                            }
                        }
                    }
                }
                #endregion
            }
            if (Directory.Exists(LocalInfoConfig.PicturePath))
            {
                #region 遍历当前文件夹
                DirectoryInfo folder1 = new DirectoryInfo(@LocalInfoConfig.PicturePath);
                // Only files directly inside PicturePath are read, not its subfolders.
                FileInfo[] file1 = folder1.GetFiles();
                // The list is extended here, so anything found in the pic subfolders is kept
                // alongside the configured folder's pictures.
                listii = listii ?? new List<ImageInfo>();
                if (file1 != null)
                {
                    foreach (FileInfo file in folder1.GetFiles())
                    {

                        string strName = Path.GetFileNameWithoutExtension(file.Name);
                        DateTime dt;
                        bool result = DateTime.TryParseExact(strName, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out dt);
                        if (result && begin < dt && dt < end)
                        {
                            ImageInfo info = new ImageInfo();
                            info.activePricturePath = folder1 + "\\" + file.Name;
                            info.dateTime = new DateTime();
                            info.Name = file.Name;
                            info.IsCheck = false;
                            id = id + 1;
                            info.id = id;
                            listii.Add(info);
                        }
                    }
                }
                #endregion
            }

            // BindingData runs on the worker task, so ItemsSource is set through the dispatcher on
            // the UI thread.
            btnPicInquiry.Dispatcher.Invoke(new Action(() =>
               {
                   lsPricture.ItemsSource = listii;
               }));
        }

        private void Del_PrictureEvent(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Reads the box's IsChecked, sets it to the opposite value, and gives every listed item
        /// that new value as IsCheck.
        /// </summary>
        private void checkall_Click(object sender, RoutedEventArgs e)
        {
            if (checkall.IsChecked == false)
            {
                checkall.IsChecked = true;
                if (listii != null && listii.Count > 0)
                {
                    foreach (var item in listii)
                    {
                        item.IsCheck = true;
                    }
                }
            }
            else
            {
                checkall.IsChecked = false;
                if (listii != null && listii.Count > 0)
                {
                    foreach (var item in listii)
                    {
                        item.IsCheck = false;
                    }
                }
            }
        }

        /// <summary>
        /// The Checked and Unchecked handlers set the box and every item's IsCheck to match that
        /// event.
        /// </summary>
        private void SelectAll_Checked(object sender, RoutedEventArgs e)
        {
            checkall.IsChecked = true;
            if (listii != null && listii.Count > 0)
            {
                foreach (var item in listii)
                {
                    item.IsCheck = true;
                }
            }
        }

        private void SelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            checkall.IsChecked = false;
            if (listii != null && listii.Count > 0)
            {
                foreach (var item in listii)
                {
                    item.IsCheck = false;
                }
            }
        }

        /// <summary>
        /// The waiting box is shown before the folder dialog opens and hidden on every path: by the
        /// task after copying, or at the end when no folder was chosen or the list is empty.
        /// </summary>
        private void export_Click(object sender, RoutedEventArgs e)
        {
            waitingbox.HintMessage = IsFitLanguageService.GetString("LNG_Exporting");
            waitingbox.ShowWaiting();
            
            String strPath = "";
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            // The result of ShowDialog is not checked; a cancel leaves SelectedPath at its empty
            // default, which the whitespace test below rejects.
            folderBrowserDialog.ShowDialog();
            if (folderBrowserDialog.SelectedPath != null)
            {
                strPath = folderBrowserDialog.SelectedPath;
            }
            if (!string.IsNullOrWhiteSpace(strPath) && Directory.Exists(strPath))
            {
                if (listii != null && listii.Count > 0)
                {
                    Task.Factory.StartNew(() =>
                        {
                            try
                            {
                            foreach (var item in listii)
                            {
                                if (item.IsCheck)
                                {
                                    FileInfo fInfo = new FileInfo(item.activePricturePath);
                                    // Copies go flat into the chosen folder under the file name
                                    // alone and overwrite existing files, so two same-named
                                    // pictures from different subfolders leave only the one copied
                                    // last.
                                    fInfo.CopyTo(strPath + "\\" + item.Name, true);
                                }
                            }
                            btnExport.Dispatcher.Invoke(new Action(() =>
                            {
                                //导出成功
                                waitingbox.HintMessage = IsFitLanguageService.GetString("LNG_CustomKey2534");
                            }));

                            Thread.Sleep(500);
                            }
                            catch (Exception ex)
                            {
                                btnExport.Dispatcher.Invoke(new Action(() =>
                                {
                                    System.Windows.MessageBox.Show(ex.Message);
                                }));
                            }

                            waitingbox.HideWaiting();

                        });
                    // Returns here so the box is not hidden while the copy task is still running;
                    // the task hides it itself.
                    return;
                }
            }
            waitingbox.HideWaiting();
        }

        private void lsPricture_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ImageInfo im = lsPricture.SelectedItem as ImageInfo;
            if (im == null)
            {
                return;
            }
            // Shows the double-clicked picture in the large overlay and disables the list until
            // the overlay is double-clicked.
            imMax.Source = new BitmapImage(new Uri(im.activePricturePath));
            imMax.Visibility = Visibility.Visible;
            lsPricture.IsEnabled = false;
        }

        private void Image_Click(object sender, MouseButtonEventArgs e)
        {
            // Only a double click closes the overlay and re-enables the list; single clicks do
            // nothing.
            if (e.ClickCount == 2)
            {
                imMax.Visibility = Visibility.Hidden;
                lsPricture.IsEnabled = true;
            }
        }
    }
}
