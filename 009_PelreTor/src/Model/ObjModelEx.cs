/*
 * Static helpers. The two HasStreamMete extensions tell whether a template or a monitored device
 * has any mete whose transport type is STREAM. GetFieldAttribute reads a property's DisplayName
 * and Description attributes by reflection and returns them in a DisplayAttribute.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using FenroRen.ObjM.Model;
using FenroRen.Template.Model;

namespace PelreTor.Model
{
    /// <summary>
    /// 设备对象与配置对象的辅助方法
    /// </summary>
    public static class ObjModelEx
    {
        /// <summary>
        /// 模板是否含有视频流测点
        /// </summary>
        public static bool HasStreamMete(this ObjTemplate template)
        {
            // Each level tolerates null: a null template, a null property list or a null
            // per-property mete list counts as no stream, so the result is false instead of an
            // exception.
            return template != null && template.Properties != null
                && template.Properties.Any(p => p.Metes != null && p.Metes.Any(m => m.TransType == TRANSTYPE.STREAM));
        }

        /// <summary>
        /// 设备是否含有视频流测点
        /// </summary>
        public static bool HasStreamMete(this ObjMonitored monitored)
        {
            // Looks at each mete's MeteTemplate and skips metes that have none.
            return monitored != null && monitored.Metes != null
                && monitored.Metes.Any(m => m.MeteTemplate != null && m.MeteTemplate.TransType == TRANSTYPE.STREAM);
        }

        /// <summary>
        /// 配置对象某个属性的显示名称与说明（DisplayName、Description 特性），没有该属性时为 null
        /// </summary>
        public static DisplayAttribute GetFieldAttribute(Type type, string fieldName)
        {
            PropertyInfo property = type.GetProperty(fieldName);
            if (property == null)
            {
                return null;
            }
            DisplayNameAttribute displayName = property.GetCustomAttribute<DisplayNameAttribute>();
            DescriptionAttribute description = property.GetCustomAttribute<DescriptionAttribute>();
            // Falls back to the property name when DisplayName is absent, and to an empty string
            // when Description is absent. For example, a property Port with no attributes gives
            // DisplayName "Port" and an empty Description.
            return new DisplayAttribute
            {
                DisplayName = displayName != null ? displayName.DisplayName : fieldName,
                Description = description != null ? description.Description : string.Empty
            };
        }
    }

    /// <summary>
    /// 配置项的显示名称与说明
    /// </summary>
    public class DisplayAttribute
    {
        public string DisplayName { get; set; }

        public string Description { get; set; }
    }
}
