/*
 * Lets the user switch the application skin with radio buttons. On load it collects the names that
 * SkinName declares and checks the button for the skin currently in use. After that, the Checked
 * handler applies the skin named in a button's Tag if that name is in the collected list, and
 * otherwise shows a message naming the unknown skin. The bInit flag makes the handler ignore the
 * Checked event raised by that initial selection in code.
 */
using SolteVan.Ctrl;
using SolteVan.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace SolteVan.Windows
{
    /// <summary>
    /// IsFitSkinWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IsFitSkinWindow : IsFitWindow
    {
        public IsFitSkinWindow()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler((sender, e) =>
                {
                    InitSkinName();
                    SetCurrentSkin();
                });
        }

        private void SetCurrentSkin()
        {
            // Set before IsChecked changes, because checking a button raises
            // wpSkinChanged_Checked, which then resets the flag and returns without applying the
            // skin.
            bInit = true;
            switch (GarnoViaAppSkin.SkinName)
            {
                case SkinName.Black:
                    this.rbBlack.IsChecked = true;
                    break;
                case SkinName.Blue:
                    this.rbBlue.IsChecked = true;
                    break;
                case SkinName.LightBlue:
                    this.rbLightBlue.IsChecked = true;
                    break;
                case SkinName.Green:
                    this.rbGreen.IsChecked = true;
                    break;
                case SkinName.Orange:
                    this.rbOrange.IsChecked = true;
                    break;
                case SkinName.White:
                    this.rbWhite.IsChecked = true;
                    break;
            }
        }

        #region Private Members

        private List<string> lstSkins;

        private void InitSkinName()
        {
            lstSkins = new List<string>();
            Type type = typeof(SkinName);
            System.Reflection.MemberInfo[] members = type.GetMembers();
            if (members.Length > 0)
            {
                foreach (System.Reflection.MemberInfo info in members)
                {
                    // Only members declared by SkinName itself are kept, which drops the public
                    // members it inherits from object.
                    if (info.DeclaringType.Name.Equals("SkinName"))
                        lstSkins.Add(info.Name);
                }
            }
        }

        #endregion

        bool bInit = false;
        private void wpSkinChanged_Checked(object sender, RoutedEventArgs e)
        {
            if (bInit)
            {
                bInit = false;
                return;
            }
            var rbSkin = e.Source as RadioButton;
            if (rbSkin != null)
            {
                // GetValueOrDefault is true only when the button is checked, so unchecking a
                // button applies nothing.
                if (rbSkin.IsChecked.GetValueOrDefault() && rbSkin.IsChecked != null && rbSkin.Tag != null)
                {
                    string skin = rbSkin.Tag.ToString();
                    if (lstSkins.Contains(skin))
                        GarnoViaAppSkin.ApplySkin(skin);
                    else
                        MsgBox.Information(string.Format(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey278"), skin));
                }
            }
        }
    }

    /// <summary>
    /// 主题
    /// </summary>
    public class SkinName
    {
        /// <summary>
        /// Being const strings, these can serve as switch labels in SetCurrentSkin and be compared
        /// by name with button tags.
        /// </summary>
        public const string Black = "Black";
        public const string Blue = "Blue";
        public const string LightBlue = "LightBlue";
        public const string Green = "Green";
        public const string Orange = "Orange";
        public const string White = "White";
    }
}
