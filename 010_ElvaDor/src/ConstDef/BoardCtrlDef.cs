namespace ElvaDor.ConstDef
{
    /// <summary>
    /// 面板量构建的常量定义
    /// </summary>
    public class BoardCtrlDef
    {
        // 告警量面板
        public const string ALARM = "告警量";
        // cfg量面板
        public const string CFG = "配置量";
        // 控制量面板
        public const string CTRL = "控制量";
        // 事件量面板
        public const string EVENT = "事件量";
        // 通用面板
        public const string GENERAL = "通用面板";
        // 百分比
        public const string PERCENT = "百分比";
        // 视频
        public const string VIDEO = "视频";
        //时序图
        public const string LINE_CHART = "时序图";
        //电压表
        public const string VOLTAGE_METER = "电压表";
        //电流表
        public const string AMPERE_METER = "电流表";
        //温度计
        public const string TEMPERATURE_METER = "温度计";
        //湿度计
        public const string HUMIDITY_METER = "湿度计";
        //仪表
        public const string LINEAR_METER = "线性仪表";
    }
}
