/*
 * Code-behind for a popup window that hosts VideoScreen controls in a stack panel. Videos are
 * added, removed by object id, and snapshotted by object id. Closing the window detaches every
 * screen from its video channel. A static lock guards the panel's children while they are added or
 * removed. Removal and snapshot calls marshal to the application dispatcher with Invoke.
 */
using FenroRen.GUI.CTRL;
using SolteVan.Ctrl;
using System.Windows;

namespace DorreVo.Action.AutoPlayVideoWithPopupWindow
{
    /// <summary>
    /// PopupVideoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PopupVideoWindow : IsFitWindow
    {
        public PopupVideoWindow()
        {
            InitializeComponent();

            this.Closed += new System.EventHandler(PopupVideoWindow_Closed);
        }
        /// <summary>
        /// The lock is static, so it is shared by every PopupVideoWindow instance, not just this
        /// one.
        /// </summary>
        static object lockObj= new object();
        private void PopupVideoWindow_Closed(object sender, System.EventArgs e)
        {
            lock (lockObj)
            {
                if (this.stackPanel.Children.Count > 0)
                {
                    // Iterating backwards means removing child i does not shift the children that
                    // have not yet been visited.
                    for (int i = this.stackPanel.Children.Count - 1; i >= 0; i--)
                    {
                        var videoScreen = this.stackPanel.Children[i] as VideoScreen;
                        if (videoScreen!=null)
                        {
                            // Each screen is detached from its channel's players before it leaves
                            // the panel; children that are not VideoScreen are left in place.
                            videoScreen.VideoChannel.RemovePlayer(videoScreen);
                            this.stackPanel.Children.Remove(this.stackPanel.Children[i]);
                        }
                    }
                }
            }
        }

        public void AddVideo(VideoScreen videoScreen)
        {
            lock (lockObj)
            {
                this.stackPanel.Children.Add(videoScreen);
            }
        }

        public void RemoveVideo(string ObjId)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                lock (lockObj)
                {
                    if (this.stackPanel.Children.Count > 0)
                    {
                        // Stops at the first match. The break also ends the foreach right after
                        // the collection is modified, so enumeration does not continue over the
                        // changed children.
                        foreach (var item in this.stackPanel.Children)
                        {
                            var videoScreen = item as VideoScreen;
                            if (videoScreen != null && videoScreen.VideoChannel.Mete.Model.Obj.Id == ObjId)
                            {
                                videoScreen.VideoChannel.RemovePlayer(videoScreen);
                                this.stackPanel.Children.Remove(videoScreen);
                                break;
                            }
                        }
                    }
                }
            }));
        }

        public void TakePicture(string ObjId,string Path)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                // Only the first screen whose channel belongs to ObjId takes the picture; when
                // nothing matches, no picture is taken. Unlike add and remove, this path does not
                // take the lock.
                if (this.stackPanel.Children.Count > 0)
                {
                    foreach (var item in this.stackPanel.Children)
                    {
                        var videoScreen = item as VideoScreen;
                        if (videoScreen != null && videoScreen.VideoChannel.Mete.Model.Obj.Id == ObjId)
                        {
                            videoScreen.VideoChannel.CachPic(Path);
                            break;
                        }
                    }
                }
            }));
        }

        public void TakePictureWithoutPopWindow(string ObjId, string Path)
        {
            Application.Current.Dispatcher.Invoke(new System.Action(() => {
                var objM = FenroRen.ObjM.Manager.ObjCfgManager.Instance.FindWorthObj(ObjId);
                // Captures through the object's first stream mete without needing a screen in this
                // window.
                var meteVM = objM.GetVideoChannel(objM.FirstStreamMete.Model.Id);
                meteVM.CachPic(Path);
            }));                        
        }
    }
}
