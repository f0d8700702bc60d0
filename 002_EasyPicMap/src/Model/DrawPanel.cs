/*
 * Describes one numbered marker: a WPF point, its tooltip text and a device id.
 */
namespace EasyPicMap.Model
{
    public class DrawPanel
    {
        public int seq { get; set; }
        public System.Windows.Point Pos { get; set; }
        public string TipText { get; set; }
        public string DeviceId { get; set; }

    }
}
