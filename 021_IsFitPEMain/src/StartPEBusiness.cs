/*
 * Module entry point: Init sets the permission system code, then runs configuration registration
 * on the WPF UI thread and blocks until it finishes. Name returns the module's localized display
 * name.
 */
using System;
using IsFitDomain.Interface;
using System.Linq.Expressions;
using IsFitPEMain.Helper;
using System.Windows;
using PelvaTro;
using TelsaFen.Common;
using FenroRen.User.Mananger;

namespace IsFitPEMain
{
    public class StartPEBusiness : ILoadBusiness
    {
        public void Init()
        {
            // 本模块为动力环境系统，权限按此系统编号读取
            PermissionManager.SystemCode = SystemCode.PowerEnvironment;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ConfigurationRegister.Register();
            }));
        }


        public string Name
        {
            get { return IsFitLanguageService.GetString("LNG_CustomKey1816"); }
        }
    }
}
