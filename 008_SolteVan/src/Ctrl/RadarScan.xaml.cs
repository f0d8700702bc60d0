/*
 * Draws two radar-style decorations by custom rendering. RadarBorder paints its normal border and
 * then short tick marks along all four edges. ContoursElement paints a polar grid: one outer
 * circle, concentric rings, spokes every DeltaAngle degrees, and an angle label past the end of
 * each spoke. Both compute their geometry from RenderSize on every render.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace SolteVan.Ctrl
{
    /// <summary>  
    /// 雷达  
    /// </summary>  
    public class RadarBorder : Border
    {
        protected override void OnRender(DrawingContext dc)
        {
            // A new 2-unit pen is made from BorderBrush on each render, and base.OnRender runs
            // first so the ticks sit over the border.
            Pen p = new Pen(BorderBrush, 2);
            base.OnRender(dc);

            int num = 10;
            var width = RenderSize.Width;

            // With a width of 200 the interval is 20 and the 12-unit ticks fall at 20, 40 … 180;
            // i=0 is skipped, so no tick lands on a corner, and the bottom and right edge
            // positions are also taken from the width.
            var interval = width / 10;

            var intervalAngle = 12;

            for (int i = 0; i < num; i++)
            {
                if (i > 0 && i < num)
                {
                    Point a = new Point(interval * i, 0);
                    Point b = new Point(interval * i, intervalAngle);
                    dc.DrawLine(p, a, b);

                    a = new Point(interval * i, width - intervalAngle);
                    b = new Point(interval * i, width);
                    dc.DrawLine(p, a, b);
                }
            }

            for (int i = 0; i < num; i++)
            {
                if (i > 0 && i < num)
                {
                    Point a = new Point(0, interval * i);
                    Point b = new Point(intervalAngle, interval * i);
                    dc.DrawLine(p, a, b);

                    a = new Point(width - intervalAngle, interval * i);
                    b = new Point(width, interval * i);
                    dc.DrawLine(p, a, b);
                }
            }
        }
    }


    public class ContoursElement : FrameworkElement
    {
        /// <summary>
        /// Stays null until Foreground is set, and until then the circles and spokes are drawn with
        /// no pen and show nothing.
        /// </summary>
        private Pen pen;

        private Brush brush;

        /// <summary>
        /// Plain CLR property: setting it rebuilds the 1-unit pen but does not invalidate
        /// rendering.
        /// </summary>
        public Brush Foreground
        {
            get { return brush; }
            set
            {
                brush = value;
                pen = new Pen(brush, 1);
            }
        }


        /// <summary>
        /// Registered without AffectsRender, so a change alone does not redraw the element.
        /// </summary>
        public static readonly DependencyProperty DeltaAngleProperty = DependencyProperty.Register(
        "DeltaAngle",
        typeof(double),
        typeof(ContoursElement),
        new PropertyMetadata(60d));

        public double DeltaAngle
        {
            get { return (double)GetValue(DeltaAngleProperty); }
            set { SetValue(DeltaAngleProperty, value); }
        }


        protected override void OnRender(DrawingContext dc)
        {
            // DeltaAngle 60 gives 6 spokes, while 50 gives 7 because 7.2 is truncated, which
            // leaves a 60-degree last gap from 300 back to 0.
            int count = (int)(360 / DeltaAngle);

            Point point = new Point(RenderSize.Width / 2, RenderSize.Height / 2);

            dc.DrawEllipse(null, pen, point, RenderSize.Width / 2, RenderSize.Width / 2);

            for (int i = 0; i < count; i++)
            {
                double angle = i * DeltaAngle;

                var pt = GetPoint(angle, null);

                dc.DrawLine(pen, point, pt);

                // Ring radius steps by one count-th of the outer radius: width 200 with 6 steps
                // gives 0, 16.7, 33.3, 50, 66.7 and 83.3, and the circle drawn above supplies 100.
                var deltaAngle = RenderSize.Width * 0.5 * i / count;
                dc.DrawEllipse(null, pen, point, deltaAngle, deltaAngle);

                FormattedText text = new FormattedText(
                    (i * DeltaAngle) + "",
                    System.Globalization.CultureInfo.InvariantCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface("Verdana"),
                    13,
                    this.Foreground);

                // The label point is pushed past the circle by half the text's larger dimension,
                // then shifted back by half its size so the text is centered on that point.
                var actual = GetPoint(angle, text);

                actual.X -= text.Width / 2;
                actual.Y -= text.Height / 2;

                dc.DrawText(text, actual);
            }
        }

        private Point GetPoint(double angle, FormattedText text)
        {
            Point point = new Point(RenderSize.Width / 2, RenderSize.Height / 2);
            // The radius, like the outer circle, uses only the width, while the center also uses
            // the height.
            double r = RenderSize.Width / 2;

            //转换角度
            double angleR = angle * Math.PI / (180);

            if (text != null)
            {
                r += Math.Max(text.Width / 2, text.Height / 2);
            }

            //算x
            double x = point.X + r * Math.Cos(angleR);

            //算y
            double y = point.Y - r * Math.Sin(angleR);
            // Y is subtracted because screen y grows downward, so 0 degrees points right, 90
            // points up, and angles run counterclockwise.
            return new Point(x, y);
        }
    }

}
