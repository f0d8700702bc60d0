/*
 * Maps a temperature value to one of a gradient brush's stop colors by giving each stop a numeric
 * range. The constructor builds one interval per gradient stop, in stop order. SetRange is then
 * called per index to set each interval's bounds. GetColor returns the color of the first interval
 * whose inclusive range contains the value, or red when none does.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 颜色区间创建类
    /// </summary>
    public class ColorIntervalCreater
    {
        /// <summary>
        /// Holds one interval per gradient stop, in the same order, so a SetRange index is also a
        /// stop index; until SetRange is called, both bounds are 0.
        /// </summary>
        private List<ColorInterval> lstColors;
        public ColorIntervalCreater(LinearGradientBrush linearGradientBrush)
        {
            lstColors = new List<ColorInterval>();
            for (int i = 0; i < linearGradientBrush.GradientStops.Count; i++)
            {
                lstColors.Add(new ColorInterval(linearGradientBrush.GradientStops[i].Color));
            }
        }

        /// <summary>
        /// 设置上下限的值
        /// </summary>
        /// <param name="index"></param>
        /// <param name="startValue"></param>
        /// <param name="endValue"></param>
        public void SetRange(int index, double startValue, double endValue)
        {
            // An index outside the list is ignored without any error.
            if (index >= 0 && index < lstColors.Count)
            {
                lstColors[index].Form = startValue;
                lstColors[index].To = endValue;
            }
        }
        /// <summary>
        /// 获取色温对应的颜色
        /// </summary>
        /// <param name="temperature"></param>
        /// <returns></returns>
        public Color GetColor(double temperature)
        {
            // Both bounds are inclusive, and where ranges touch the earlier index wins: with
            // [0,20] at index 0 and [20,40] at index 1, a value of 20 gets the color at index 0.
            var item = lstColors.Find((item1) => { return item1.Form <= temperature && item1.To >= temperature; });
            if (item == null)
            {
                // Values outside every range, including all values when no ranges were set, fall
                // back to red.
                return Colors.Red;
            }
            return item.Color;
        }
    }
    /// <summary>
    /// 颜色区间类
    /// </summary>
    public class ColorInterval
    {
        /// <summary>
        /// 色温开始值
        /// </summary>
        public double Form { get; set; }

        /// <summary>
        /// 色温结束值
        /// </summary>
        public double To { get; set; }

        /// <summary>
        /// 颜色
        /// </summary>
        public Color Color { get; set; }

        public ColorInterval(Color color)
        {
            Color = color;
        }
    }
}
