/*
 * String constants, nested under DisplayModel, that name resource keys for the facility editing
 * area; each constant's value is the same text as its identifier.
 */
using System.Windows;

namespace PelreTor.ConstDef
{
    public class ConstDef
    {
        public class DisplayModel
        {
            #region 设施编辑区域窗口 资源文件Key
            public const string JsServerInfoEx = "JsServerInfoEx";//服务器
            public const string JsGatewayInfoEx = "JsGatewayInfoEx";//收录器
            public const string JsRouterEx = "JsRouterEx"; //交换机 8口路由    
            public const string JsVideoRouterEx = "JsVideoRouterEx";//  视频路由器     
            /// <summary>
            /// TemplateOption follows the same pattern, with a value equal to its own name.
            /// </summary>
            public const string TemplateOption = "TemplateOption";

            #endregion
         
        }
    }
}
