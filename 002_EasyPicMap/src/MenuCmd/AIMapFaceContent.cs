/*
 * Supplies the AIMapFace control as a workbench view whose tab title comes from a localized
 * resource key.
 */
using ICSharpCode.SharpDevelop.Gui;
using TelsaFen.Common;

namespace EasyPicMap.MenuCmd
{
    public class AIMapFaceContent : AbstractViewContent
    {
       /// <summary>
       /// Created once per content instance, and Control hands back this same object on every read.
       /// </summary>
       private EasyPicMap.UI.AIMapFace recordqueryView = new EasyPicMap.UI.AIMapFace();
        public AIMapFaceContent()
        {
            this.SetLocalizedTitle("${res:MSJ.MainMenu.AIFace}");//设置名称
        }
        public override object Control
        {
            get
            {
                return recordqueryView;
            }
        }


    }
}
