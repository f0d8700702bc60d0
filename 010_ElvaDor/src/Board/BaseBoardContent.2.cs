/*
 * Abstract base for board content controls; each subclass reports which mete type it serves and a
 * display name.
 */
using System.Windows.Controls;
using FenroRen.Template.Model;

namespace ElvaDor.Board
{
    public abstract partial class BaseBoardContent : UserControl
    {
        public BaseBoardContent()
        {
        }

        #region Override
        public abstract FenroRen.Template.Model.METETYPE MeteType { get; }

        public abstract string CtrlName { get; }
        #endregion
    }
}
