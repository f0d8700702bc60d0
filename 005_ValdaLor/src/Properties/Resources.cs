using System.Drawing;

namespace ValdaLor.Properties
{
    /// <summary>
    /// 报表工具栏按钮图片（程序集内嵌资源 ValdaLor.Resources.*.png）
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap export
        {
            get { return GetBitmap("export"); }
        }

        internal static Bitmap Designer
        {
            get { return GetBitmap("Designer"); }
        }

        internal static Bitmap fullScreen
        {
            get { return GetBitmap("fullScreen"); }
        }

        private static Bitmap GetBitmap(string name)
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("ValdaLor.Resources." + name + ".png"))
            {
                // Bitmap keeps reading its stream, so the image is copied before the stream closes.
                using (var image = new Bitmap(stream))
                {
                    return new Bitmap(image);
                }
            }
        }
    }
}
