namespace FenroRen.Template.Model
{

    /// <summary>
    /// 区间范围
    /// </summary>
    public class Range
    {
        /// <summary>
        /// Nothing enforces Min &lt;= Max; if Min &gt; Max, IsIn is false for every value.
        /// </summary>
        public double Min { get; set; }

        public double Max { get; set; }

        /// <summary>
        /// 值是否在区间内
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsIn(double value)
        {
            // Both bounds are inclusive: for [0,10], both 0 and 10 are in. NaN is never in.
            return value <= Max && value >= Min;
        }

        /// <summary>
        /// 字符串类型[min,max]
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("[{0},{1}]", Min, Max);
        }
    }
}
