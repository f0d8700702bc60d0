/*
 * Holds two text labels that describe a control: its business name and catalog name.
 */
using System.Windows;

namespace DynamicDraw.ComponentsInterface
{
    /// <summary>
    /// 演示埋点
    /// </summary>
    public class Catalog
    {
        public string BusinessName { get; set; }
        public string CatalogName { get; set; }
    }
}
