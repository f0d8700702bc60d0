/*
 * Tags a property with a file-dialog filter string and reads it back by reflection from an
 * object's public property by name.
 */
using System;

namespace CyroRio.ComponentsInterface
{
    public class FileFilterAttribute : Attribute
    {
        private string _Filter;
        public FileFilterAttribute( string filter )
        {
           _Filter = filter;
        }

        public string FileFilter { get { return _Filter; } set { _Filter = value; } }

        /// <summary>
        /// Returns string.Empty when the named property does not exist or has no
        /// FileFilterAttribute; when several are present, the last one returned wins.
        /// </summary>
        public static string GetFilter(object opt,string propertyName)
        {
            Type type = opt.GetType();
            var  myPropertyInfo = type.GetProperty(propertyName);
            if (myPropertyInfo == null)
            {
                return string.Empty;
            }
            Object[] attributes = myPropertyInfo.GetCustomAttributes(typeof(FileFilterAttribute), false);
            string strFilter = string.Empty;
            foreach (FileFilterAttribute fFA in attributes)
            {
                strFilter = fFA.FileFilter;
            }
            return strFilter;
        }
    }
}
