/*
 * Tags tree nodes by kind; Object equals ROUND_TOUR, so both names match the same nodes.
 */
namespace FenroRen.ObjM.Extend
{
    /// <summary>
    /// 树节点类型：告警视图树（全部告警、分组、视图）与轮巡树（根、轮巡）
    /// </summary>
    public enum NODE_TYPE
    {
        NODE_GROUP,
        node_branch,
        node_leaf,
        ROUND_TOUR_ROOT,
        ROUND_TOUR,
        // 轮巡的另一个名字：新增的轮巡用 Object，加载的轮巡用 ROUND_TOUR，二者同值
        Object = ROUND_TOUR
    }
}
