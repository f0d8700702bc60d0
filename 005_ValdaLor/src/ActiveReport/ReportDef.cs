namespace ValdaLor.ActiveReport
{
    /// <summary>
    /// 报表常规定义
    /// </summary>
    public class ReportDef
    {
        /// <summary>
        /// 段名称
        /// </summary>
        public class SectionName
        {
            /// <summary>
            /// 报表页眉
            /// </summary>
            public const string ReportHeader = "Report_Header";

            /// <summary>
            /// 报表页尾
            /// </summary>
            public const string ReportFooter = "Report_Footer";

            /// <summary>
            /// 报表数据
            /// </summary>
            public const string ReportDetail = "Report_Detail";
            
            /// <summary>
            /// 分组页眉
            /// </summary>
            public const string ReportGroupHeader = "Report_Group_Header";

            /// <summary>
            /// 分组页尾
            /// </summary>
            public const string ReportGroupFooter = "Report_Group_Footer";
        }

        /// <summary>
        /// 报表单位
        /// </summary>
        public class ReportUnits
        {
            /// <summary>
            /// 1厘米=38.1像素
            /// </summary>
            public const float CentimeterToPixelRate = 38.1F;

            /// <summary>
            /// 1英寸=96.77像素
            /// </summary>
            public const float InchToPixelRate = 96.77F;
        }

        /// <summary>
        /// 报表尺寸
        /// </summary>
        public class ReportSpace
        {
            /// <summary>
            /// 单行高度,单位厘米
            /// </summary>
            public const float FiledHeight = 0.22F;

            /// <summary>
            /// 页边距
            /// </summary>
            public const float MaginWidth = 0.25F;
        }
    }
}
