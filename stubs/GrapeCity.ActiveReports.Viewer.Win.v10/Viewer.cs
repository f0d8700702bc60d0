// Stand-in for the Windows Forms report viewer of GrapeCity ActiveReports (namespace
// GrapeCity.ActiveReports.Viewer.Win): a blank area that keeps the document it is given. The
// engine lays out no pages, so no load ever completes and LoadCompleted is not raised; the viewer
// has no toolbar of its own.
using System.IO;
using System.Windows.Forms;
using GrapeCity.ActiveReports.Document;

namespace GrapeCity.ActiveReports.Viewer.Win
{
    public class Viewer : UserControl
    {
        private object document;

        public event LoadCompletedEventHandler LoadCompleted;

        /// <summary>
        /// 显示的节报表文档
        /// </summary>
        public SectionDocument Document
        {
            get { return document as SectionDocument; }
            set { document = value; }
        }

        public void LoadDocument(PageDocument pageDocument)
        {
            document = pageDocument;
        }

        /// <summary>
        /// Loads a saved section document (.rdf/.rpt) from the file.
        /// </summary>
        public void LoadDocument(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("document not found", filePath);
            }
            document = new SectionDocument();
        }
    }
}
