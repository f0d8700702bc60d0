using TelsaFen.Common;

namespace SolteVan.Helper
{
    /// <summary>
    /// 界面绑定用的语言文字：{Binding [LNG_Key], Source={StaticResource LangStrs}}
    /// </summary>
    public class LanguageStrings
    {
        public string this[string key]
        {
            get { return IsFitLanguageService.GetString(key); }
        }
    }
}
