/*
 * Plain node of a monitored-object tree, holding the object, its name, its id and its child nodes.
 * Children stays null until it is assigned.
 */
using System.Collections.Generic;
using FenroRen.ObjM.VM;

namespace ElvaDor.Model
{
    /// <summary>
    /// 监控对象树的节点
    /// </summary>
    public class ObjTreeModel
    {
        public ObjMonitoredVM obj { get; set; }

        public string Name { get; set; }

        public string Id { get; set; }

        public List<ObjTreeModel> Children { get; set; }
    }
}
