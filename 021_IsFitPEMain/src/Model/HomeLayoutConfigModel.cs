/*
 * Home-view layout record that adds no members of its own, only its own XmlNode mapping.
 */
using TelsaFen.Common;
using IsFitPEDef.Const;
namespace IsFitPEMain.Model
{

    [XmlNode("HomeLayoutConfig", "LayoutConfig")]
    public class HomeLayoutConfigModel : LayoutConfigModel
    {
        public HomeLayoutConfigModel()
        {
        }
    }
}
