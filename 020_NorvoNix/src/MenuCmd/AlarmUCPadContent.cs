/*
 * Wraps one AlarmUCLocal control as a SharpDevelop pad: the control is created with the pad,
 * returned as its Control, and disposed when the pad is disposed.
 */
using System.Security.Cryptography.X509Certificates;
using ICSharpCode.SharpDevelop;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using LanmeRix.Ctrl.AlarmView;

namespace NorvoNix.MenuCmd
{
    class AlarmUCPadContent : AbstractPadContent
    {
        AlarmUCLocal control = new AlarmUCLocal();

        public AlarmUCPadContent()
        {
        }

        public override object Control
        {
            get
            {
                return control;
            }
        }

        public override void Dispose()
        {
            control.Dispose();
        }
    }
}
