/*
 * Edits one row that ties a record channel number to a video source and one of its stream
 * profiles, using a JsRecordRelationEx record as both the bound DataContext and the target of
 * every change. Choosing a video fills the stream list with that video's STREAM-type metes. It
 * then preselects the first stream not already used by a row in the parent StackPanel or by the
 * records ConfigManager returns for objRelation. Choosing a stream copies its id, name and
 * refreshed mete value into the record. When the row loses focus with both combo boxes set, error
 * text across the panel is reset and then duplicate-channel and duplicate-stream messages are
 * written onto the offending records.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IsFitDomain;
using System.Windows.Controls;
using TelsaFen.Common;
using PelreTor.Model;
using PelreTor.Model.JsObjEx;
using PelreTor.Manager;

#endregion

namespace PelreTor.Ctrl
{
    /// <summary>
    /// ChannelRelateItem.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelRelateItem : UserControl
    {
        #region Property
        /// <summary>
        /// Record this row edits; the two-argument constructor also makes it the DataContext, which
        /// is how sibling rows read it back through GetRecordRelations.
        /// </summary>
        private JsRecordRelationEx jsRecordRelation;

        /// <summary>
        /// Passed to ConfigManager.GetOtherRecordRelation to fetch records outside this panel that
        /// still count in the duplicate checks and in the free-stream search.
        /// </summary>
        private ObjRelation objRelation;
        #endregion Property
        public ChannelRelateItem()
        {
            this.InitializeComponent();

            // A record with no stream id yet gets keyboard focus in the channel box; a record that
            // already has one gets ProfileName refilled from ObjInstanceId.
            this.Loaded += (sender, e) =>
            {
                if (jsRecordRelation.id == null)
                {
                    SetFocus();
                }
                else
                {
                    jsRecordRelation.ProfileName = jsRecordRelation.ObjInstanceId;
                }
            };

            // Validation runs whenever focus leaves the control, but CheckConfig does nothing
            // until both combo boxes have a selection.
            this.LostFocus += (sender, e) =>
            {
                CheckConfig();
            };
        }

        /// <summary>
        /// The record must be non-null, since the Loaded handler and both selection handlers read
        /// jsRecordRelation without checking it.
        /// </summary>
        public ChannelRelateItem(ObjRelation objRelation, JsRecordRelationEx recordRelation)
            : this()
        {
            this.objRelation = objRelation;

            //获取预置ipc的ObjRelation
            this.cmbVideo.ItemsSource = ConfigManager.Instance.Videos;

            this.jsRecordRelation = recordRelation;

            this.DataContext = jsRecordRelation;
        }

        /// <summary>
        /// 设置焦点
        /// </summary>
        public void SetFocus()
        {
            txtRecordChannelId.Focus();

            // 将光标设置到文本最后
            txtRecordChannelId.SelectionStart = txtRecordChannelId.Text.Length;
        }

        #region Func

        private void btnDelete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The panel is captured before Remove so it can still be handed to ResetItemNo once
            // this row is no longer among its children.
            StackPanel spItems = VisualDependency.FindVisualParent<StackPanel>(this);
            if (spItems != null)
            {
                if (spItems.Children.Contains(this))
                {
                    spItems.Children.Remove(this);

                    // Renumbers the remaining rows in panel order: with rows 1, 2 and 3, deleting
                    // row 2 makes the old row 3 become 2.
                    ResetItemNo(spItems);
                }
            }
        }

        private void cmbVideo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ObjRelation video = cmbVideo.SelectedItem as ObjRelation;
            if (video != null)
            {
                // Only metes whose template TransType is STREAM become choices; a video for which
                // HasStreamMete is false yields an empty list.
                List<JsVideoRecourdRouterIdEx> lstVideoRecourds = new List<JsVideoRecourdRouterIdEx>();
                if (ObjModelEx.HasStreamMete(video.Monitored))
                {
                    foreach (FenroRen.ObjM.Model.MeteInstance meteInstance in video.Monitored.Metes)
                    {
                        if (meteInstance.MeteTemplate.TransType ==
                            FenroRen.Template.Model.TRANSTYPE.STREAM)
                        {
                            JsVideoRecourdRouterIdEx jsVideoRecourdRouterIdEx = new JsVideoRecourdRouterIdEx
                            {
                                objId = Convert.ToInt32(video.Id),
                                profile = meteInstance.MeteTemplate.AliasId,
                                Name = meteInstance.MeteTemplate.Name
                            };

                            // A template Id that does not parse as an integer leaves meteId at 0.
                            int id = 0;
                            int.TryParse(meteInstance.MeteTemplate.Id, out id);
                            jsVideoRecourdRouterIdEx.meteId = id;

                            lstVideoRecourds.Add(jsVideoRecourdRouterIdEx);
                        }
                    }
                }

                this.cmbVideoStream.ItemsSource = lstVideoRecourds;

                // Setting SelectedItem raises cmbVideoStream_SelectionChanged, which fills id,
                // StreamName and ProfileName; when every stream is already taken nothing is
                // selected and only ProfileName is cleared.
                JsVideoRecourdRouterIdEx item = GetSelectVideoRecord(lstVideoRecourds);
                if (item != null)
                {
                    this.cmbVideoStream.SelectedItem = item;
                }
                else
                {
                    jsRecordRelation.ProfileName = string.Empty;
                }
            }
        }

        private void cmbVideoStream_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            JsVideoRecourdRouterIdEx videoRecord = cmbVideoStream.SelectedItem as JsVideoRecourdRouterIdEx;

            ObjRelation video = cmbVideo.SelectedItem as ObjRelation;
            // Both selections are needed because the mete lookup is keyed by the video's monitored
            // object and the stream's meteId.
            if (video != null && videoRecord != null)
            {
                //查找内存中对象
                FenroRen.ObjM.VM.ObjMonitoredVM ipc = FenroRen.ObjM.Manager.ObjCfgManager.Instance.FindWorthObj(video.Monitored.Id);
                if (ipc != null)
                {
                    // The mete is refreshed before FindMete reads it; if the object is not found
                    // in memory, ProfileName keeps whatever it held.
                    ipc.RefreshMete(videoRecord.meteId.ToString());
                }

                GARNOVIA.Common.VMObjBase<FenroRen.ObjM.Model.MeteInstance> metetar = ipc != null ? ipc.FindMete(videoRecord.meteId.ToString()) : null;
                if (metetar != null)
                {
                    jsRecordRelation.ProfileName = metetar.Model.Value;
                }

                // id and StreamName are set even when no mete value was found; id is what the
                // duplicate-stream check and GetSelectVideoRecord compare.
                jsRecordRelation.id = videoRecord;
                jsRecordRelation.StreamName = videoRecord.Name;
            }
        }

        private void txtRecordChannelId_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only digit keys D0 to D9, keypad digits, Tab and Backspace reach the box; every
            // other key is marked handled and dropped, arrows and Delete included.
            if (!((int)e.Key >= (int)System.Windows.Input.Key.NumPad0 && (int)e.Key <= (int)System.Windows.Input.Key.NumPad9
                || (int)e.Key >= (int)System.Windows.Input.Key.D0 && (int)e.Key <= (int)System.Windows.Input.Key.D9
                || e.Key == System.Windows.Input.Key.Tab
                || e.Key == System.Windows.Input.Key.Back))
            {
                e.Handled = true;
            }
        }

        private void txtRecordChannelId_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // An emptied box is set back to 0 on leaving it, so the field never stays blank.
            if (string.IsNullOrEmpty(txtRecordChannelId.Text))
            {
                txtRecordChannelId.Text = "0";
            }
        }

        private void CheckConfig()
        {
            ObjRelation video = cmbVideo.SelectedItem as ObjRelation;
            JsVideoRecourdRouterIdEx videoRecord = cmbVideoStream.SelectedItem as JsVideoRecourdRouterIdEx;
            if (video != null
                && videoRecord != null)
            {
                // Error text from an earlier pass is reset before either check adds its messages
                // for this pass.
                ClearErrorMsg();

                // 判断是否存在重复通道号
                IsChannelIdRepeat();

                // 判断是否存在重复的视频流
                IsVideoRecordSelect(video.Name);
            }
        }

        private void ResetItemNo(StackPanel spItems)
        {
            // ItemNo is 1-based and follows the order of the panel's children, counting only
            // ChannelRelateItem rows that carry a record.
            int i = 1;
            List<JsRecordRelationEx> lstRecordRelation = GetRecordRelations(spItems);
            foreach (JsRecordRelationEx item in lstRecordRelation)
            {
                if (item != null)
                {
                    item.ItemNo = i++;
                }
            }
        }

        /// <summary>
        /// 获取第一个未被占用的JsVideoRecourdRouterIdEx
        /// </summary>
        /// <returns></returns>
        private JsVideoRecourdRouterIdEx GetSelectVideoRecord(List<JsVideoRecourdRouterIdEx> lstVideoRecourds)
        {
            // The taken set holds every record in this panel, this row's own included, plus the
            // outside records. A stream counts as taken when objId and profile both match a
            // record's id; records with a null id are ignored. Example: streams with profiles A
            // and B where another row already uses A gives B; if both are used the result is null.
            List<JsRecordRelationEx> lstRecord = GetRecordRelations();
            // 列表外的其它项
            lstRecord.AddRange(ConfigManager.Instance.GetOtherRecordRelation(objRelation));

            foreach (JsVideoRecourdRouterIdEx item in lstVideoRecourds)
            {
                bool ret = false;
                foreach (JsRecordRelationEx recordRelation in lstRecord)
                {
                    if (recordRelation.id != null)
                    {
                        if (item.objId == recordRelation.id.objId
                        && item.profile.Equals(recordRelation.id.profile))
                        {
                            ret = true;
                            break;
                        }
                    }
                }

                if (!ret)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// 通道号是否重复
        /// </summary>
        /// <returns></returns>
        private bool IsChannelIdRepeat()
        {
            // Clashing rows are gathered first and messaged afterwards, so each row gets one
            // repeat message however many rows share its channel.
            List<JsRecordRelationEx> lstErr = new List<JsRecordRelationEx>();

            List<JsRecordRelationEx> lstRecordRelation = GetRecordRelations();
            List<JsRecordRelationEx> lstOtherRecordRelation = ConfigManager.Instance.GetOtherRecordRelation(objRelation);

            foreach (JsRecordRelationEx item in lstRecordRelation)
            {
                JsRecordRelationEx itemL = item;
                // A channel below 1 gets only the range message with its ItemNo and skips the
                // in-panel duplicate search; the outside-record pass below can still add it.
                if (itemL.recordChannel < 1)
                {
                    itemL.AddMsg(string.Format(IsFitLanguageService.GetString("LNG_ChannelNoUnLessZero"), itemL.ItemNo));
                    continue;
                }
                // 当前列表
                foreach (JsRecordRelationEx item1 in lstRecordRelation)
                {
                    JsRecordRelationEx item1L = item1;
                    if (itemL != item1L)
                    {
                        // A match also needs a channel of at least 1 on the other row. Example:
                        // channels 3, 3 and 0 put the first two rows in lstErr, while the third
                        // gets the range message.
                        if (item1L.recordChannel >= 1 && item1L.recordChannel == itemL.recordChannel)
                        {
                            if (!lstErr.Contains(itemL))
                            {
                                lstErr.Add(itemL);
                            }
                            continue;
                        }
                    }
                }
            }

            foreach (JsRecordRelationEx item in lstRecordRelation)
            {
                JsRecordRelationEx itemL = item;

                // 其它中项
                foreach (JsRecordRelationEx item1 in lstOtherRecordRelation)
                {
                    JsRecordRelationEx item1L = item1;
                    // Outside records are compared by channel number alone, with no lower bound on
                    // their channel.
                    if (itemL.recordChannel == item1L.recordChannel)
                    {
                        if (!lstErr.Contains(itemL))
                        {
                            lstErr.Add(itemL);
                        }
                        continue;
                    }
                }
            }

            if (lstErr.Count > 0)
            {
                // Each message carries the row's ItemNo and its channel number.
                lstErr.ForEach(item => { item.AddMsg(string.Format(IsFitLanguageService.GetString("LNG_ChannelNoRepeat"), item.ItemNo, item.recordChannel)); });
                return true;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 检查视频源是否重复
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool IsVideoRecordSelect(string name)
        {
            // Two rows clash when both have a stream id with equal objId and profile. The check
            // runs first among the panel's rows and then against the outside records, and the
            // result is true when any clash was found.
            List<JsRecordRelationEx> lstErr = new List<JsRecordRelationEx>();

            List<JsRecordRelationEx> recordRelations = GetRecordRelations();
            List<JsRecordRelationEx> otherRecordRelations = ConfigManager.Instance.GetOtherRecordRelation(objRelation);

            foreach (JsRecordRelationEx item in recordRelations)
            {
                JsRecordRelationEx itemL = item;

                // 当前列表
                foreach (JsRecordRelationEx item1 in recordRelations)
                {
                    JsRecordRelationEx item1L = item1;
                    if (itemL != item1L)
                    {
                        if (itemL.id != null && item1L.id != null)
                        {
                            if (item1L.id.objId == itemL.id.objId
                                && item1L.id.profile.Equals(itemL.id.profile))
                            {
                                lstErr.Add(itemL);

                                continue;
                            }
                        }
                    }
                }
            }

            foreach (JsRecordRelationEx item in recordRelations)
            {
                JsRecordRelationEx itemL = item;

                // 其它中项
                foreach (JsRecordRelationEx item1 in otherRecordRelations)
                {
                    JsRecordRelationEx item1L = item1;
                    if (itemL != item1L)
                    {
                        if (itemL.id != null && item1L.id != null)
                        {
                            if (item1L.id.objId == itemL.id.objId
                                && item1L.id.profile.Equals(itemL.id.profile))
                            {
                                if (!lstErr.Contains(itemL))
                                {
                                    lstErr.Add(itemL);
                                }
                                continue;
                            }
                        }
                    }
                }
            }

            //如果有重复则错误提示
            if (lstErr.Count > 0)
            {
                // The video name in the message is the one passed in from this row's selection,
                // while ItemNo and StreamName come from each clashing record.
                lstErr.ForEach(item => { item.AddMsg(string.Format(IsFitLanguageService.GetString("LNG_VideoStreamRepeat"), item.ItemNo, name, item.StreamName)); });

                return true;
            }
            else
            {
                return false;
            }
        }

        private List<JsRecordRelationEx> GetRecordRelations()
        {
            // With no StackPanel ancestor the list comes back empty, so the checks and the
            // free-stream search see no sibling rows.
            StackPanel spItems = VisualDependency.FindVisualParent<StackPanel>(this);

            return GetRecordRelations(spItems);
        }

        private List<JsRecordRelationEx> GetRecordRelations(StackPanel spItems)
        {
            List<JsRecordRelationEx> lstRecordRelation = new List<JsRecordRelationEx>();
            if (spItems != null)
            {
                // Children that are not ChannelRelateItem rows, or whose DataContext is not a
                // JsRecordRelationEx, are skipped.
                foreach (object item in spItems.Children)
                {
                    ChannelRelateItem channelRelateItem = item as ChannelRelateItem;
                    if (channelRelateItem != null)
                    {
                        JsRecordRelationEx recordRelation = channelRelateItem.DataContext as JsRecordRelationEx;
                        if (recordRelation != null)
                        {
                            lstRecordRelation.Add(recordRelation);
                        }
                    }
                }
            }

            return lstRecordRelation;
        }


        /// <summary>
        /// 清除错误
        /// </summary>
        private void ClearErrorMsg()
        {
            // Only rows in this panel are reset, and only those with a non-empty ErrorMsg get an
            // empty message through AddMsg.
            List<JsRecordRelationEx> recordRelations = GetRecordRelations();
            List<JsRecordRelationEx> otherRecordRelations = ConfigManager.Instance.GetOtherRecordRelation(objRelation);
            foreach (JsRecordRelationEx item in recordRelations)
            {
                if (!string.IsNullOrEmpty(item.ErrorMsg))
                {
                    item.AddMsg(string.Empty);
                }
            }
        }
        #endregion Func
    }
}
