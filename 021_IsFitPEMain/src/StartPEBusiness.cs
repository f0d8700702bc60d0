using System;
using IsFitDomain.Interface;
using System.Linq.Expressions;
using IsFitPEMain.Helper;
using System.Windows;
using PelvaTro;
using TelsaFen.Common;

namespace IsFitPEMain
{
    /// <summary>
    /// Business module entry point; the name shown is a localized string.
    /// </summary>
    public class StartPEBusiness : ILoadBusiness
    {
        public void Init()
        {
            // Registration runs on the UI thread, so Init may be called from a background loader.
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
