namespace FenroRen.ObjM.Extend
{
    /// <summary>
    /// 树节点类型：告警视图树（分组、视图组、分支、叶子）与轮巡树（根、轮巡、对象）
    /// </summary>
    public enum NODE_TYPE
    {
        NODE_GROUP,
        NODE_ALARMVIEWCROUP,
        node_branch,
        node_leaf,
        ROUND_TOUR_ROOT,
        ROUND_TOUR,
        Object
    }
}
