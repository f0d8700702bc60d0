/*
 * A WPF user control for editing a gateway's user name, password, IP address and port. BindData
 * sets a JsGatewayInfoEx as the DataContext, and the validators, the hyperlink handler and the
 * bindings all read that object. Validate and Validate1 check its fields, show a localized tip and
 * focus the text box of the first field that fails. Focus and IP-text changes are passed on to
 * listeners through the two public events.
 */
using TelsaFen.Common;
using PelreTor.Model.JsObjEx;
using GARNOVIA.Common;
using SolteVan.Ctrl;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PelreTor.Ctrl
{
    /// <summary>
    /// GatewayInfoCtrlNew.xaml 的交互逻辑
    /// </summary>
    public partial class GatewayInfoCtrlNew : UserControl, IConfigValidator
    {
        /// <summary>
        /// Raised by Ctrl_GotFocus with this control as the sender, so a listener sees the whole
        /// control rather than the inner element that took focus.
        /// </summary>
        public event RoutedEventHandler CtrlGotFocus;

        /// <summary>
        /// Raised on each change to txtIpAddress with the trimmed text, so listeners can follow the
        /// IP as it is typed, before any validation.
        /// </summary>
        public event EventHandler<IpaddressChangeEventArgs> ipchange;

        public GatewayInfoCtrlNew()
        {
            this.InitializeComponent();
        }

        #region 实现接口

        /// <summary>
        /// 验证输入框数据格式
        /// </summary>
        /// <returns>true:输入的数据格式有效 false:输入的数据格式有错</returns>
        public bool Validate()
        {
            // Values come from the bound object, not the text boxes. If no JsGatewayInfoEx is
            // bound, for example before BindData, no check runs and the result is true.
            JsGatewayInfoEx jsGatewayInfo = this.DataContext as JsGatewayInfoEx;
            if (jsGatewayInfo != null)
            {
                // Checks stop at the first failure. With both the user name and the IP empty, only
                // the user-name tip shows and only txtUserName gets focus.
                if (string.IsNullOrEmpty(jsGatewayInfo.userName))
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_UserNameCannotEmpty"));
                    this.txtUserName.Focus();
                    return false;
                }
                if (string.IsNullOrEmpty(jsGatewayInfo.pswd))
                {
                }
                if (string.IsNullOrEmpty(jsGatewayInfo.ip))
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_IpAddressCannotEMpty"));
                    this.txtIpAddress.Focus();
                    return false;
                }
                if (!(GARNOVIA.Common.CommonFunction.IsIpAddress(jsGatewayInfo.ip)))
                {
                }
                // A port of 0 or any negative value is rejected, and 1 passes.
                if (jsGatewayInfo.port < 1)
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_PortMustGreaterThan"));
                    this.txtPort.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the same user-name and IP-empty checks as Validate, but does not check the port.
        /// </summary>
        public bool Validate1()
        {
            JsGatewayInfoEx jsGatewayInfo = this.DataContext as JsGatewayInfoEx;
            if (jsGatewayInfo != null)
            {
                if (string.IsNullOrEmpty(jsGatewayInfo.userName))
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_UserNameCannotEmpty"));
                    this.txtUserName.Focus();
                    return false;
                }
                if (string.IsNullOrEmpty(jsGatewayInfo.pswd))
                {
                }
                if (string.IsNullOrEmpty(jsGatewayInfo.ip))
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_IpAddressCannotEMpty"));
                    this.txtIpAddress.Focus();
                    return false;
                }

            }
            return true;
        }

        #endregion

        #region 外部接口

        /// <summary>
        /// The assigned object becomes the source for the bindings, both validators and
        /// Hyperlink_Click.
        /// </summary>
        public void BindData(JsGatewayInfoEx jsGatewayInfo)
        {
            this.DataContext = jsGatewayInfo;
        }

        #endregion

        #region 事件

        /// <summary>
        /// Passes on the original routed args unchanged.
        /// </summary>
        private void Ctrl_GotFocus(object sender, RoutedEventArgs e)
        {
            if (CtrlGotFocus != null)
                CtrlGotFocus(this, e);
        }

        private void txtIpAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtIpAddress.Text.Trim() != null)
            {
                if (ipchange != null)
                {

                    // The sender passed on is the one that raised TextChanged, not this control.
                    IpaddressChangeEventArgs ipeventArgs = new IpaddressChangeEventArgs(txtIpAddress.Text.Trim());
                    ipchange(sender, ipeventArgs);

                }
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink link = sender as Hyperlink;
            // The IP is read from the bound object when the click happens, so it reflects the
            // latest bound value. The shell then opens it with an http scheme.
            JsGatewayInfoEx jsGatewayInfoex = this.DataContext as JsGatewayInfoEx;
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://" + jsGatewayInfoex.ip));

        }
        #endregion

    }
}
