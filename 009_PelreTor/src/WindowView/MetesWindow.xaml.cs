/*
 * Shows a grid of metes, sorted by PropertyId and then Id, either for the monitored object of a
 * relation or for a template, and in the relation case lets the user edit and save configuration
 * values. Each constructor sets exactly one of the two fields, and SetComfirmButtonVisible tells
 * the modes apart by which one is non-null. Selecting a row enables the edit panel only for CFG
 * metes whose data type is not OTHER. The confirm button and Enter in the value box both run
 * SaveMeteCfg. It validates the CFG rows, asks for confirmation, copies the values onto the
 * monitored object's mete instances, persists them and closes with DialogResult true.
 */
using FenroRen.ObjM;
using FenroRen.ObjM.Extend;
using FenroRen.ObjM.Model;
using FenroRen.Template.Model;
using TelsaFen.Common;
using SolteVan.Ctrl;
using SolteVan.Windows;
using PelreTor.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreTor.Manager;

namespace PelreTor.WindowView
{
    /// <summary>
    /// MetesWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MetesWindow : IsFitWindow
    {
        /// <summary>
        /// objRelation must be assigned before BindMonitoredMetes and SetComfirmButtonVisible run,
        /// because both read it.
        /// </summary>
        public MetesWindow(ObjRelation objRelation)
        {
            InitializeComponent();
            this.Title = string.Format(
                IsFitLanguageService.GetString("LNG_UpdateDeviceMete"),
                objRelation.Monitored.Name);
            this.objRelation = objRelation;
            BindMonitoredMetes();
            SetComfirmButtonVisible();
        }

        public MetesWindow(ObjTemplate objTemplate)
        {
            InitializeComponent();
            this.Title = string.Format(
                IsFitLanguageService.GetString("LNG_TemplateMeteView"),
                objTemplate.Name);
            this.objTemplate = objTemplate;
            BindTemplateMetes();
            SetComfirmButtonVisible();
        }

        /// <summary>
        /// Set only by the relation constructor, so it is null when the window was opened for a
        /// template.
        /// </summary>
        private ObjRelation objRelation = null;

        private ObjTemplate objTemplate = null;

        private void BindMonitoredMetes()
        {
            // The sorted list itself becomes ItemsSource, so CheckCfgValue's position count
            // matches the grid's row indexes.
            List<MeteRef> _metes = ConfigManager.Instance.GetMonitoredMetes(this.objRelation).OrderBy(
                item => item.PropertyId).ThenBy(item => item.Id).ToList<MeteRef>();
            //获取配置值
            List<FenroRen.ObjM.JsObj.MeteValue> cfgMetes = CfgMete.GetCfgValue(this.objRelation.Monitored);
            // When no configured values come back, each CfgValue keeps whatever GetMonitoredMetes
            // supplied.
            if (cfgMetes != null)
            {
                foreach (MeteRef item in _metes)
                {
                    // Cleared first so a mete with no matching config entry shows blank; if
                    // several entries share a meteId, the last one wins because the inner loop
                    // does not break.
                    item.CfgValue = string.Empty;
                    foreach (FenroRen.ObjM.JsObj.MeteValue cfg in cfgMetes)
                    {
                        if (item.Id.Equals(cfg.meteId))
                        {
                            item.CfgValue = cfg.value;
                        }
                    }
                }
            }
            this.grdMetes.ItemsSource = _metes;
        }

        private void BindTemplateMetes()
        {
            List<MeteRef> _metes = ConfigManager.Instance.GetTemplateMetes(
                this.objTemplate).OrderBy(
                item => item.PropertyId).ThenBy(item => item.Id).ToList<MeteRef>();
            this.grdMetes.ItemsSource = _metes;
        }


        private void SetComfirmButtonVisible()
        {
            // Template mode is view-only: the config panel is Hidden, so it keeps its layout
            // space, and the confirm button is Collapsed.
            if (this.objTemplate != null)
            {
                this.spMeteCfg.Visibility = Visibility.Hidden;
                this.btnConfirm.Visibility = Visibility.Collapsed;
            }
            else
            {
                bool cfg = false;
                // The confirm button appears only if at least one mete instance on the monitored
                // object is CFG; the scan stops at the first one found.
                foreach (MeteInstance item in this.objRelation.Monitored.Metes)
                {
                    if (item.MeteTemplate.MeteType == METETYPE.CFG)
                    {
                        cfg = true;
                        break;
                    }
                }

                if (cfg)
                {
                    this.btnConfirm.Visibility = Visibility.Visible;
                }
                else
                {
                    this.btnConfirm.Visibility = Visibility.Collapsed;
                }
            }
        }

        #region 界面事件

        private void grdMetes_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            MeteRef mete = this.grdMetes.SelectedItem as MeteRef;
            if (mete != null && mete.MeteType == METETYPE.CFG
                    && mete.DataType != DATATYPE.OTHER)
            {
                this.spMeteCfg.IsEnabled = true;
                this.txtCfgValue.Focus();
                // Puts the caret after the existing text so typing appends to the current value.
                this.txtCfgValue.SelectionStart = this.txtCfgValue.Text.Length;
            }
            else
            {
                this.spMeteCfg.IsEnabled = false;
            }
        }


        /// <summary>
        /// Walks the grid in row order and stops at the first CFG row with an unparsable non-empty
        /// value, selecting it and showing a tip. Empty values pass, as does any text for data
        /// types other than FLOAT_TYPE and INT_TYPE. Parsing uses the current culture. For example,
        /// "1.5" passes on a FLOAT_TYPE row, but on an INT_TYPE row int.TryParse fails, so that row
        /// is selected and the int message is shown.
        /// </summary>
        private bool CheckCfgValue()
        {
            List<MeteRef> _metes = this.grdMetes.ItemsSource as List<MeteRef>;
            if (_metes != null)
            {
                int index = 0;
                foreach (MeteRef item in _metes)
                {
                    if (item.MeteType == METETYPE.CFG)
                    {
                        if (!string.IsNullOrEmpty(item.CfgValue))
                        {
                            bool flag = true;
                            string msg = string.Empty;
                            if (item.DataType == DATATYPE.FLOAT_TYPE)
                            {
                                decimal r = 0;
                                if (!decimal.TryParse(item.CfgValue, out r))
                                {
                                    msg = IsFitLanguageService.GetString("LNG_FloatType");
                                    flag = false;
                                }
                            }
                            else if (item.DataType == DATATYPE.INT_TYPE)
                            {
                                int r = 0;
                                if (!int.TryParse(item.CfgValue, out r))
                                {
                                    msg = IsFitLanguageService.GetString("LNG_IntType");
                                    flag = false;
                                }
                            }

                            if (!flag)
                            {
                                this.grdMetes.SelectedIndex = index;
                                UIExtend.Tips(string.Format(
                                    IsFitLanguageService.GetString("LNG_MeteDataFormatError"),
                                    item.Name, msg));
                                return false;
                            }
                        }
                    }
                    // Incremented for every row, not only CFG rows, so it stays equal to the row's
                    // position in the grid.
                    index += 1;
                }
            }
            return true;
        }

        private void SetMonitoredMeteValue()
        {
            List<MeteRef> _metes = this.grdMetes.ItemsSource as List<MeteRef>;
            if (_metes != null)
            {
                foreach (MeteRef item in _metes)
                {
                    if (item.MeteType == METETYPE.CFG)
                    {
                        // Matches an instance by its template Id against the row Id, and only the
                        // first match is updated. CFG rows with no matching instance are skipped,
                        // and an empty CfgValue overwrites the instance value with an empty
                        // string.
                        foreach (MeteInstance mete in this.objRelation.Monitored.Metes)
                        {
                            if (mete.MeteTemplate.Id.Equals(item.Id))
                            {
                                mete.Value = item.CfgValue;
                                break;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Selects the first row after loading, so SelectionChanged runs once and sets the panel's
        /// enabled state.
        /// </summary>
        private void GarnoViaWindow_Loaded(object sender, RoutedEventArgs e)
        {
            List<MeteRef> _metes = this.grdMetes.ItemsSource as List<MeteRef>;
            if (_metes != null && _metes.Count > 0)
            {
                this.grdMetes.SelectedItem = _metes[0];
            }
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            SaveMeteCfg();
        }

        private void txtCfgValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter moves focus to the next element, then runs the same save as the confirm
                // button.
                UIElement element = e.OriginalSource as UIElement;
                if (element != null)
                {
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                SaveMeteCfg();
            }
        }
        #endregion


        private void SaveMeteCfg()
        {
            if (!CheckCfgValue())
            {
                return;
            }
            // Values reach the mete instances only after the user answers Yes; any other answer
            // leaves the model unchanged.
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_ConfirmUpdateDeviceConfigMete"))
                == MessageBoxResult.Yes)
            {
                SetMonitoredMeteValue();
                try
                {
                    // If saving throws, the instances already hold the new values, the error is
                    // shown and the window stays open.
                    CfgMete.SaveCfgValues(this.objRelation.Monitored);
                    this.DialogResult = true;
                }
                catch (Exception ex)
                {
                    MsgBox.Error(IsFitLanguageService.GetString("LNG_UpdateDeviceCofigMeteError"), ex);
                }
            }
        }
    }
}
