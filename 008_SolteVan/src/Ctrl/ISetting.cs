/*
 * A settings page exposes its control, a header title and a description, and can be disposed.
 */
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    public interface ISetting
    {
        Control Control { get; }
        string HeaderTitle { get; set; }
        string Description { get; set; }
        void Dispose();
    }
}
