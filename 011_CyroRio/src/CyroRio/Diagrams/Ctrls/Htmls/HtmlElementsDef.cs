/*
 * Holds the HTML template strings used to export a diagram. Each template carries bracketed
 * placeholders such as [LEFT], [TOP], [ZINDEX] and [TEMPLATEID], which HtmlDesigner fills by
 * exact, case-sensitive string replacement. Positions and sizes are percentages of the main
 * container that ConfigurationMainHtml defines.
 */
namespace CyroRio.Diagrams.Ctrls.Htmls
{
    public class HtmlElementsDef
    {
        /*这条HTML有以下几个替换参数{{{搜索或替换HTML时使用必须注意
        1. [HTML] (必要)
        2. [BKWidth]
         3. [BKHeight]
         */

        #region 组态设计管主要HTML
        public const string ConfigurationMainHtml = "<div parameter=\"width: '[BKWidth]'; height: '[BKHeight]'\"; style=\"width: 100%; height: 100%; position: relative; background: url('../upload/images/[IMG]') no-repeat; background-size: 100% 100%;\">[HTML]</div>";
        #endregion


        #region 组态设计页面基本设备元素HTML
        /// <summary>
        /// 一般控件的HTML
        /// </summary>
        public const string CommonCtrlHtml = "<div class=\"[COMMONCTRL]\" templateId='[TEMPLATEID]' parameter='[PARAMETER]' style=\"position:absolute;left: [LEFT]%; top: [TOP]%;z-index:[ZINDEX];\"><div class=\"meteValue\" meteId=\"[METEID]\">0</div><div class=\"meteName\" objId=\"[OBJID]\"></div></div>";
        /// <summary>
        /// Meter control: CommonCtrlHtml's markup with the class fixed to meteCtrlDiv; [METEID]
        /// goes on the value div and [OBJID] on the name div.
        /// </summary>
        public const string MeteCtrlHtml = "<div class=\"meteCtrlDiv\" templateId='[TEMPLATEID]' parameter='[PARAMETER]' style=\"position:absolute;left: [LEFT]%; top: [TOP]%;z-index:[ZINDEX];\"><div class=\"meteValue\" meteId=\"[METEID]\">0</div><div class=\"meteName\" objId=\"[OBJID]\"></div></div>";
        /// <summary>
        /// Device control: a button carrying [OBJID]; parameter is single-quoted, so its value must
        /// arrive already escaped.
        /// </summary>
        public const string DevCtrlHtml = "<div class=\"objCtrlDiv\" templateId='[TEMPLATEID]' parameter='[PARAMETER]' style=\"position:absolute;left: [LEFT]%; top: [TOP]%;z-index:[ZINDEX];\"><input class=\"objBtn\" type=\"button\" value=\"\" objId=\"[OBJID]\"/></div>";
        /// <summary>
        /// Image control: width and height are percentages of the canvas, and [IMGCtrlIMG] is
        /// rewritten per item before the real file name is filled.
        /// </summary>
        public const string IMGCtrlHtml = "<image class=\"imageCtrl\" templateId='[TEMPLATEID]' parameter='[PARAMETER]' src=\"../upload/images/[IMGCtrlIMG]\" style=\"position:absolute; width:[IMGWIDTH]%;height:[IMGHEIGHT]%;left: [LEFT]%; top: [TOP]%;z-index:[ZINDEX];\" />";
        // HTML的格式相对PathLine形式控件做了简化，即用一对<line></line>的开始结束标签对来代表一个PathLine形式的
        // 控件，并且通过不同的属性（path左边点 + 属性（连续两个点用/隔开）来区分每个子控件
        public const string LineHtml = "<line class=\"lineCtrl\" templateId='[TEMPLATEID]' path='[LINEPATH]' parameter='[PARAMETER]'/>"; //HTML格式 

        /// <summary>
        /// Station button fixed at 48% from the left and at the top.
        /// </summary>
        public const string StationCtrlHtml = "<div class=\"stationDiv\" templateId='[TEMPLATEID]' style=\"position:absolute;left: 48%; top: 0%;z-index:[ZINDEX];\"><input id = \"btnStationInfo\" class=\"stationBtn\" type=\"button\" value=\"\"/></div>";


        #endregion

        #region 文字
        /// <summary>
        /// Static text: background, colour and font size in px are filled from the options, and
        /// [STATICTINFO] receives the escaped text.
        /// </summary>
        public const string StaticText = "<div class=\"staticText\" templateId='[TEMPLATEID]' parameter='[PARAMETER]' style=\"position:absolute;background:[BACKGROUND];color:[COLOR];font-size:[FONTSIZE]px; left: [LEFT]%; top: [TOP]%;z-index:[ZINDEX];\">[STATICTINFO]</div>";

        #endregion

    }
}
