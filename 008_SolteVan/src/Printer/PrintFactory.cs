/*
 * Shows the print dialog and, once the user confirms, prints either an image source scaled
 * uniformly to the printable area or the visual passed in, using the enum member's Description as
 * the job name.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SolteVan.Printer
{
    /// <summary>
    /// 打印：选打印机后打印图片（缩放到可打印区域）或控件
    /// </summary>
    public static class PrintFactory
    {
        public static void Print(PrintTypeDefine printType, object content)
        {
            PrintDialog dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            Visual visual = content as Visual;
            if (printType == PrintTypeDefine.Image)
            {
                Image image = new Image { Source = (ImageSource)content, Stretch = Stretch.Uniform };
                Size area = new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
                // The Image built here is in no window, so it is measured and arranged to the page
                // size by hand before PrintVisual renders it.
                image.Measure(area);
                image.Arrange(new Rect(area));
                visual = image;
            }
            dialog.PrintVisual(visual, GetDescription(printType));
        }

        private static string GetDescription(PrintTypeDefine printType)
        {
            object[] attributes = typeof(PrintTypeDefine).GetField(printType.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Falls back to the member name when the member has no Description attribute.
            return attributes.Length > 0 ? ((DescriptionAttribute)attributes[0]).Description : printType.ToString();
        }
    }
}
