/*
 * A WPF user control that turns a radio-button choice into three values for other code to read: a
 * kind code, a type code, and an upper-cased limit string taken from PropertyService. Each Checked
 * handler overwrites all three values at once, so the last button checked decides them. A checkbox
 * click flips AddTypeDef between 0 and 1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TelsaFen;
using IsFitDomain;
using ICSharpCode.Core;

namespace PelreTor.Ctrl
{
    /// <summary>
    /// CtrlDeviceKindAll.xaml 的交互逻辑
    /// </summary>
    public partial class CtrlDeviceKindAll : UserControl
    {
        #region 属性
        
        /// <summary>
        /// Stays -1 only until a handler runs; the constructor sets it to 2.
        /// </summary>
        private sbyte m_kindSel = -1;
        private sbyte m_typeDef = -1;

        private int m_addtype = 0;

        /// <summary>
        /// Holds the upper-cased PropertyService value for the last button checked.
        /// </summary>
        public string DevTypeLimit { get; set; }

        public sbyte KindSel
        {
            set { this.m_kindSel = value; }
            get { return this.m_kindSel; }
        }

        public sbyte TypeDef
        {
            set { this.m_typeDef = value; }
            get { return this.m_typeDef; }
        }

        public int AddTypeDef
        {
            set { this.m_addtype = value; }
            get { return this.m_addtype; }
        }

        #endregion

        #region 公有方法

        public CtrlDeviceKindAll()
        {
            InitializeComponent();
            this.rbtn3.IsChecked = true;
            // The direct call makes sure all three values hold the rbtn3 settings once
            // construction ends; running the handler twice gives the same result.
            this.rbtn3_Checked(null,null);
        }

        #endregion

        #region 私有方法

        //摄像头
        private void rbtn3_Checked(object sender, RoutedEventArgs e)
        {
            // The guard means nothing is written if the handler is called while the button is
            // unchecked.
            if (this.rbtn3.IsChecked == true)
            {
                this.KindSel = 2;                
                this.TypeDef = 21;
                this.DevTypeLimit = PropertyService.Get("LNG_TypeLimitCamera").ToUpper();
            }
        }

        //NVR
        private void rbtn4_Checked(object sender, RoutedEventArgs e)
        {
            if (this.rbtn4.IsChecked == true)
            {
                this.KindSel = 2;
                this.TypeDef = 22;
                this.DevTypeLimit = PropertyService.Get("LNG_TypeLimitNVR").ToUpper();
            }
        }

        //解码器
        private void rbtn5_Checked(object sender, RoutedEventArgs e)
        {
            if (this.rbtn5.IsChecked == true)
            {
                this.KindSel = 2;
                this.TypeDef = 23;
                this.DevTypeLimit = PropertyService.Get("LNG_TypeLimitDecoder").ToUpper();
            }
        }

        private void rbtn8_Checked(object sender, RoutedEventArgs e)
        {
            if (this.rbtn8.IsChecked == true)
            {
                // Only this button sets a kind code other than 2: it sets kind 6 with type 26.
                this.KindSel = 6;
                this.TypeDef = 26;
                this.DevTypeLimit = (PropertyService.Get("LNG_TypeLimitCHANNEL").ToUpper());
            }
        }

        private void chkAddByUid_Click(object sender, RoutedEventArgs e)
        {
            // Each click flips the value: 0 becomes 1 and 1 becomes 0. If AddTypeDef was first set
            // to 5, one click gives (5+1)%2 = 0.
            this.m_addtype = (this.m_addtype + 1) % 2;
        }
        #endregion
    }
}
