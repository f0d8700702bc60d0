/*
 * Reads and writes key values in Windows INI files through the kernel32 profile-string functions,
 * and does nothing unless the file already exists.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace TelsaFen.Files
{
    public static class IniFileHelper
    {
        #region DLLImport
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        static extern long GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        #endregion

        /// <summary>
        /// Read the ini file value
        /// </summary>
        public static string ReadValue(string section, string key, string filePath)
        {
            if (File.Exists(filePath))
            {
                // The buffer holds 1024 characters, and longer values are cut to fit; a missing
                // file, section or key yields an empty string.
                StringBuilder strBuilder = new StringBuilder(1024);
                GetPrivateProfileString(section, key, string.Empty, strBuilder, 1024, filePath);
                return strBuilder.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Write the ini file .Can't write "=" in value
        /// </summary>
        public static bool WriteValue(string section, string key, string value, string filePath)
        {
            // The file must already exist; a zero return from the API, which signals failure,
            // gives false.
            if (File.Exists(filePath))
            {
                long OpStation = WritePrivateProfileString(section, key, value, filePath);//section=配置节，key=键名，filePath=路径
                if (OpStation == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
    }
}
