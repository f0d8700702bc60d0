/*
 * Moves files between the local disk and the server's file resource. An upload reads the whole
 * local file into a JsFile and sends it through AddProtocol. A download asks GetProtocol for a
 * JsFile by directory and name, then writes its bytes locally. One shared instance is reached
 * through Instance.
 */
using System.IO;
using FenroRen.CFG;
using FenroRen.ManagerBase;

namespace FenroRen.Files
{
    /// <summary>
    /// 服务器上的文件（地图、图标、组态图片）：上传本地文件，下载到本地
    /// </summary>
    public class FilesManager : ManagerRemote
    {
        private static readonly FilesManager instance = new FilesManager();

        public static FilesManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 上传到服务器目录 remoteDir，返回服务器保存的路径；失败为 null
        /// </summary>
        public string UploadFile(string localFile, string remoteDir = "")
        {
            // File.ReadAllBytes throws if localFile does not exist, and the whole file is held in
            // memory before it is sent.
            JsFile file = new JsFile { dir = remoteDir, fileName = Path.GetFileName(localFile), fileBytes = File.ReadAllBytes(localFile) };
            return AddProtocol<JsFile, string>(ParamManager.FILE_RESOURCE, file);
        }

        public JsFile DownloadFile(string fileName, string localFile)
        {
            return DownloadFile("", fileName, localFile);
        }

        /// <summary>
        /// 下载并写到 localFile；服务器没有该文件时返回的 fileBytes 为空，不写文件
        /// </summary>
        public JsFile DownloadFile(string dir, string fileName, string localFile)
        {
            JsFile file = GetProtocol<JsFile, JsFile>(ParamManager.FILE_RESOURCE, new JsFile { dir = dir, fileName = fileName });
            // A null or empty reply gives a JsFile with a zero-length fileBytes instead of null,
            // so callers can test fileBytes.Length directly.
            if (file == null || file.fileBytes == null || file.fileBytes.Length == 0)
            {
                return new JsFile { dir = dir, fileName = fileName, fileBytes = new byte[0] };
            }
            // GetFullPath comes first so that a bare name such as "a.png" still yields a directory
            // to create.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(localFile)));
            File.WriteAllBytes(localFile, file.fileBytes);
            return file;
        }
    }

    /// <summary>
    /// 一个文件：服务器目录、文件名和内容（JSON 中为 base64）
    /// </summary>
    public class JsFile
    {
        public string dir { get; set; }

        public string fileName { get; set; }

        public byte[] fileBytes { get; set; }
    }
}
