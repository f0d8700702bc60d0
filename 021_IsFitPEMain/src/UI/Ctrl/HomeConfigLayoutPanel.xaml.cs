/*
 * Editor panel for arranging chart containers inside a host Grid and saving that arrangement. The
 * grid and the target view come in through dependency properties. A GridViewLayout wraps the grid
 * once, on Loaded or on the first SetLayout call. Mode buttons re-lay out the grid, and SetLayout
 * restores a saved list. Saving first requires the containers to be all filled or all empty. It
 * then turns each filled SingleHomeControlContainer into a home or area config record, hands the
 * list to LayoutConfigHelper and reports the outcome in a message box.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using IsFitPEMain.Helper;
using IsFitPEMain.Model;
using TelsaFen.Common;
using SolteVan.Windows;
using System;
using IsFitPEDef.Const;

namespace IsFitPEMain.UI.Ctrl
{
    /// <summary>
    /// HomeConfigLayoutPanel.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class HomeConfigLayoutPanel : UserControl
    {
        /// <summary>
        /// Must be set before Loaded or SetLayout. While it is null, InitGridViewLayout does
        /// nothing and gridViewLayout stays null, so a mode button click would throw.
        /// </summary>
        public static readonly DependencyProperty LayoutGridProperty =
            DependencyProperty.Register("LayoutGrid", typeof(Grid), typeof(HomeConfigLayoutPanel));

        /// <summary>
        /// Main sends saves to the home configs; any other value sends them to the area configs.
        /// </summary>
        public static readonly DependencyProperty LayoutViewProperty =
            DependencyProperty.Register("LayoutView", typeof(PEEnumDef.LayoutView), typeof(HomeConfigLayoutPanel));

        public Grid LayoutGrid
        {
            get { return (Grid)GetValue(LayoutGridProperty); }
            set { SetValue(LayoutGridProperty, value); }
        }

        public PEEnumDef.LayoutView LayoutView
        {
            get { return (PEEnumDef.LayoutView)GetValue(LayoutViewProperty); }
            set { SetValue(LayoutViewProperty, value); }
        }

        /// <summary>
        /// Created once per panel and reused by every mode button and restore.
        /// </summary>
        private GridViewLayout gridViewLayout;

        public HomeConfigLayoutPanel()
        {
            InitializeComponent();

            // InitGridViewLayout is idempotent, so if SetLayout already built the layout, this
            // call does nothing.
            this.Loaded += ((sender, e) =>
                {
                    InitGridViewLayout();
                });
        }

        /// <summary>
        /// Each mode button re-lays out the wrapped grid in its mode; the five handlers below
        /// differ only in the mode passed.
        /// </summary>
        private void btnSetSquare1_Click(object sender, RoutedEventArgs e)
        {
            gridViewLayout.SetLayout(PEEnumDef.LayoutMode.OnlyOne);
        }

        private void btnSetSquare2_Click(object sender, RoutedEventArgs e)
        {
            gridViewLayout.SetLayout(PEEnumDef.LayoutMode.VerticalTwo);
        }

        private void btnSetSquare3_Click(object sender, RoutedEventArgs e)
        {
            gridViewLayout.SetLayout(PEEnumDef.LayoutMode.HorizontalThree);
        }

        private void btnSetSquare4_Click(object sender, RoutedEventArgs e)
        {
            gridViewLayout.SetLayout(PEEnumDef.LayoutMode.HorizontalFour);
        }

        private void btnSetSquare5_Click(object sender, RoutedEventArgs e)
        {
            gridViewLayout.SetLayout(PEEnumDef.LayoutMode.VerticalSix);
        }

        private void btnSetSquare6_Click(object sender, RoutedEventArgs e)
        {
            gridViewLayout.SetLayout(PEEnumDef.LayoutMode.HorizontalSix);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is saved when the grid is empty or only partly filled.
            if (CheckContainer())
            {
                if (LayoutView == PEEnumDef.LayoutView.Main)
                {
                    SaveHomeViewConfigs();
                }
                else
                {
                    SaveAreaViewConfig();
                }
            }
        }

        private void SaveAreaViewConfig()
        {
            var areaConfigs = GetAreaLayoutConfigs();
            try
            {
                // A false result is turned into an exception, so both a refused save and a thrown
                // error end in the same error box.
                bool isSaveOK = LayoutConfigHelper.SaveAreaViewConfigs(areaConfigs);
                if (isSaveOK)
                {
                    MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey1861"));
                }
                else
                {
                    throw new Exception(IsFitLanguageService.GetString("LNG_CustomKey1862"));
                }
            }
            catch (Exception ex)
            {
                MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey1863"), ex);
            }
        }

        private void SaveHomeViewConfigs()
        {
            var homeConfigs = GetHomeLayoutConfigs();
            try
            {
                bool isSaveOK = LayoutConfigHelper.SaveHomeConfigs(homeConfigs);
                if (isSaveOK)
                {
                    MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey1864"));
                }
                else
                {
                    throw new Exception(IsFitLanguageService.GetString("LNG_CustomKey1862"));
                }
            }
            catch (Exception ex)
            {
                MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey1865"), ex);
            }
        }

        private List<HomeLayoutConfigModel> GetHomeLayoutConfigs()
        {
            List<HomeLayoutConfigModel> lstHomeLayoutConfigs = new List<HomeLayoutConfigModel>();

            // Only container children that hold a control are saved; other children and empty
            // containers are skipped.
            foreach (var child in LayoutGrid.Children)
            {
                var chilContainer = child as SingleHomeControlContainer;
                if (chilContainer != null && chilContainer.CustomCtrl != null)
                {
                    var areaLayoutModel = new HomeLayoutConfigModel();

                    // Every record carries the same grid mode, the current layout's mode as an
                    // int.
                    areaLayoutModel.GridNum = (int)gridViewLayout.LayoutMode;
                    areaLayoutModel.GridRow = Grid.GetRow(chilContainer);
                    areaLayoutModel.GridColumn = Grid.GetColumn(chilContainer);
                    areaLayoutModel.RowSpan = Grid.GetRowSpan(chilContainer);
                    areaLayoutModel.ColumnSpan = Grid.GetColumnSpan(chilContainer);
                    // The control is stored by its full type name, together with its grid cell and
                    // spans.
                    areaLayoutModel.ControlClassName = chilContainer.CustomCtrl.GetType().FullName;

                    lstHomeLayoutConfigs.Add(areaLayoutModel);
                }
            }

            return lstHomeLayoutConfigs;
        }

        private List<AreaStationLayoutConfigModel> GetAreaLayoutConfigs()
        {
            // Builds the same records as GetHomeLayoutConfigs, but as the area model type.
            List<AreaStationLayoutConfigModel> lstAreaLayoutConfigs = new List<AreaStationLayoutConfigModel>();

            foreach (var child in LayoutGrid.Children)
            {
                var chilContainer = child as SingleHomeControlContainer;
                if (chilContainer != null && chilContainer.CustomCtrl != null)
                {
                    var areaLayoutModel = new AreaStationLayoutConfigModel();

                    areaLayoutModel.GridNum = (int)gridViewLayout.LayoutMode;
                    areaLayoutModel.GridRow = Grid.GetRow(chilContainer);
                    areaLayoutModel.GridColumn = Grid.GetColumn(chilContainer);
                    areaLayoutModel.RowSpan = Grid.GetRowSpan(chilContainer);
                    areaLayoutModel.ColumnSpan = Grid.GetColumnSpan(chilContainer);
                    areaLayoutModel.ControlClassName = chilContainer.CustomCtrl.GetType().FullName;

                    lstAreaLayoutConfigs.Add(areaLayoutModel);
                }
            }

            return lstAreaLayoutConfigs;
        }

        private bool CheckContainer()
        {
            bool isAllAssigned = true;
            int assignedCount = 0;
            // An empty grid fails without a message.
            if (LayoutGrid.Children.Count == 0)
                return false;

            foreach (var child in LayoutGrid.Children)
            {
                var container = child as SingleHomeControlContainer;
                if (container != null)
                {
                    if (container.CustomCtrl == null)
                    {
                        isAllAssigned = false;
                    }
                    else
                    {
                        assignedCount++;
                    }
                }
            }

            // A mixed grid fails with a message; for example, 3 filled and 1 empty stops the save.
            // All empty passes, so an empty config list is then saved. Children that are not
            // containers are ignored.
            if (!isAllAssigned && assignedCount > 0)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey1866"));
                return false;
            }
            else
            {
                return true;
            }
        }

        private void InitGridViewLayout()
        {
            if (LayoutGrid != null && gridViewLayout == null)
            {
                gridViewLayout = new GridViewLayout(LayoutGrid);
                // Default grid mode 5, which checks button 5 and through its Checked handler
                // applies VerticalSix.
                var layoutConfigMode = new LayoutConfigModel { GridNum = 5 };
                SetLayoutMode(layoutConfigMode);
            }
        }

        /// <summary>
        /// Restores a saved arrangement. Only the first record's GridNum picks the button to check,
        /// and the whole list goes to GridViewLayout. A null or empty list leaves the grid as it
        /// is.
        /// </summary>
        public void SetLayout(List<LayoutConfigModel> lstLayoutConfgiModel)
        {
            InitGridViewLayout();
            if (lstLayoutConfgiModel != null && lstLayoutConfgiModel.Count > 0)
            {
                SetLayoutMode(lstLayoutConfgiModel[0]);
                gridViewLayout.SetLayout(lstLayoutConfgiModel);
            }
        }

        /// <summary>
        /// Checks only the button that matches GridNum; an unknown value leaves every button as it
        /// was.
        /// </summary>
        private void SetLayoutMode(LayoutConfigModel layoutConfigMode)
        {
            switch (layoutConfigMode.GridNum)
            {
                case (int)PEEnumDef.LayoutMode.OnlyOne:
                    btnSetSquare1.IsChecked = true;
                    break;
                case (int)PEEnumDef.LayoutMode.VerticalTwo:
                    btnSetSquare2.IsChecked = true;
                    break;
                case (int)PEEnumDef.LayoutMode.HorizontalThree:
                    btnSetSquare3.IsChecked = true;
                    break;
                case (int)PEEnumDef.LayoutMode.HorizontalFour:
                    btnSetSquare4.IsChecked = true;
                    break;
                case (int)PEEnumDef.LayoutMode.VerticalSix:
                    btnSetSquare5.IsChecked = true;
                    break;
                case (int)PEEnumDef.LayoutMode.HorizontalSix:
                    btnSetSquare6.IsChecked = true;
                    break;
            }
        }
    }
}
