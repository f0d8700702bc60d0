/*
 * Resolves an image path for display: an existing file is returned unchanged. Otherwise a copy in
 * the images folder under the current directory is used, and it is downloaded from the file
 * service when absent.
 */
using System.IO;
using FenroRen.User.Mananager;
using FenroRen.User.jsObj;
using SolteVan.Windows;
using System.Windows;
using CyroRio.Diagrams.Ctrls;
using TelsaFen.Common;
using DynamicDraw;
using System.Windows.Controls.Primitives;
using DynamicDraw.ComponentsInterface;
using FenroRen.Files;
using CyroRio.Diagrams.Ctrls.Htmls;
namespace CyroRio.Common
{
    public static class ComFunction
    {
        public static string GetRunImagePath(string filePath)
        {
            string fileName = filePath;

            if (!string.IsNullOrEmpty(fileName))
            {
          
                if (!File.Exists(fileName))
                {
                    // Only the file name part is kept, so "D:\pics\a.png" becomes "<current
                    // directory>\images\a.png".
                    string runFileName = Directory.GetCurrentDirectory() + "\\images\\" + Path.GetFileName(fileName);
                    if (File.Exists(runFileName))
                    {
                        fileName = runFileName;
                    }
                    else
                    {
                        var fileInfo = FenroRen.Files.FilesManager.Instance.DownloadFile(Path.GetFileName(fileName), runFileName);
                        // The local path is adopted only when the download returned bytes;
                        // otherwise the original, missing path is returned.
                        if (fileInfo.fileBytes.Length > 0)
                        {
                            fileName = runFileName;
                        }
                    }
                }
            }
            return fileName;
        }
    }
}
