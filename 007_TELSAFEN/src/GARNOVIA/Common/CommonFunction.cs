/*
 * General helpers: adding many items to a collection one at a time, scoring password strength, and
 * loading images from files. Both image helpers read the file fully before returning, so the file
 * is not held open afterward.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media.Imaging;

namespace GARNOVIA.Common
{
    /// <summary>
    /// 公共辅助函数
    /// </summary>
    public static partial class CommonFunction
    {
        /// <summary>
        /// 依次加入集合（ObservableCollection 没有 AddRange）
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            // Adds the items in order through Add, so an ObservableCollection raises one change
            // notification per item. A null items argument throws when enumerated.
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// 密码强度 0~4：所含字符种类（数字、小写、大写、其他）数减一，长度达到 8 位再加一
        /// </summary>
        public static int GetPasswordStrength(string password)
        {
            int kinds = 0;
            // The password must not be null, because Any would throw.
            if (password.Any(char.IsDigit))
            {
                kinds++;
            }
            if (password.Any(char.IsLower))
            {
                kinds++;
            }
            if (password.Any(char.IsUpper))
            {
                kinds++;
            }
            // Anything that is not a letter or digit counts as "other", including spaces and
            // punctuation.
            if (password.Any(c => !char.IsLetterOrDigit(c)))
            {
                kinds++;
            }
            // "abc12345" has digits and lowercase letters, so 2 kinds minus 1 is 1, plus 1 for
            // length 8, giving 2. An empty string gives -1, which is clamped to 0. All four kinds
            // with length 8 or more gives 4.
            int strength = kinds - 1 + (password.Length >= 8 ? 1 : 0);
            return Math.Max(0, Math.Min(4, strength));
        }

        /// <summary>
        /// 从文件读取图片（读完即关闭文件，不占用）
        /// </summary>
        public static BitmapImage CreateImageSource(string fileName)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // OnLoad decodes the whole image during EndInit, which is what lets the file be closed
            // immediately.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = new Uri(fileName, UriKind.RelativeOrAbsolute);
            image.EndInit();
            return image;
        }

        /// <summary>
        /// 生成指定大小的缩略图
        /// </summary>
        public static Bitmap CreateThumbnail(string fileName, int width, int height)
        {
            using (Image image = Image.FromFile(fileName))
            {
                // The new Bitmap gets its own scaled copy of the pixels, so disposing the source
                // image releases the file lock that Image.FromFile holds. The image is stretched
                // to width by height without keeping its aspect ratio.
                return new Bitmap(image, width, height);
            }
        }
    }
}
