/*
 * Shared drag-completed handler: it saves the drawing to a temporary file only when the drag moved
 * at least 0.001 on either axis.
 */
using System.Windows.Controls.Primitives;

namespace DynamicDraw.Controls
{
    public class CommonCtrlHandler
    {
        public static void EndAction(object sender, DragCompletedEventArgs e)
        {
            if (System.Math.Abs(e.HorizontalChange) >= 0.001 || System.Math.Abs(e.VerticalChange) >= 0.001)
            {
                //画图实时保存
                DynamicDraw.ComponentsInterface.CtrlDrawManager.Instance.SaveToTmpFile();
            }
        }
    }
}
