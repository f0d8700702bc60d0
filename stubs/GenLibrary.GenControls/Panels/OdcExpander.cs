// Stand-in for the GenLibrary control library's OdcExpander (namespace
// GenLibrary.GenControls.Panels): an expander with a header, open until the user folds it.
using System.Windows;
using System.Windows.Controls;

namespace GenLibrary.GenControls.Panels
{
    public class OdcExpander : Expander
    {
        static OdcExpander()
        {
            IsExpandedProperty.OverrideMetadata(typeof(OdcExpander), new FrameworkPropertyMetadata(true));
        }
    }
}
