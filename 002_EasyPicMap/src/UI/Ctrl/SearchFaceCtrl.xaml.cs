/*
 * Lists the shared search results of FaceSearchManager. Each read of SelectedFaceImageList builds
 * a fresh list of the checked images, so changing the returned list does not change the results.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using EasyPicMap.Manager;
using EasyPicMap.Model;

namespace EasyPicMap.UI.Ctrl
{
    /// <summary>
    /// 以图搜图的结果：FaceSearchManager 找到的人脸图片，勾选的图片用来生成轨迹
    /// </summary>
    public partial class SearchFaceCtrl : UserControl
    {
        public SearchFaceCtrl()
        {
            InitializeComponent();
            this.lstFaceImage.ItemsSource = FaceSearchManager.Instance.SearchResultImgs;
        }

        /// <summary>
        /// 勾选的图片
        /// </summary>
        public List<FaceImageFileInfo> SelectedFaceImageList
        {
            get
            {
                return FaceSearchManager.Instance.SearchResultImgs.Where(item => item.IsCheck).ToList();
            }
        }
    }
}
