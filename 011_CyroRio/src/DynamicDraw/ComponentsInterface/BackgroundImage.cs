using System.Windows.Media;

namespace DynamicDraw.ComponentsInterface
{
    /// <summary>
    /// 背景图管理的实体类
    /// </summary>
    public class BackgroundImage
    {
        /// <summary>
        /// 背景图
        /// </summary>
        public ImageSource Image { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Pack URI of the picture, or a plain name for the generated white entry.
        /// </summary>
        public string ImagePath { get; set; }
    }
}
