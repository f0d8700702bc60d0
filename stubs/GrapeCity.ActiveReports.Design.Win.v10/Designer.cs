// Stand-in for the Windows Forms report designer of GrapeCity ActiveReports (namespace
// GrapeCity.ActiveReports.Design): a blank area with no design surface. It keeps the report
// definition it loads and saves it as loaded.
using System.IO;
using System.Windows.Forms;

namespace GrapeCity.ActiveReports.Design
{
    public class Designer : UserControl
    {
        private byte[] definition;

        /// <summary>
        /// 打开报表定义文件（.rpx/.rdlx）
        /// </summary>
        public void LoadReport(FileInfo file)
        {
            definition = File.ReadAllBytes(file.FullName);
        }

        /// <summary>
        /// 保存报表定义到文件
        /// </summary>
        public void SaveReport(FileInfo file)
        {
            File.WriteAllBytes(file.FullName, definition);
        }
    }
}
