/*
 * Animates a GridLength so that row heights and column widths can change over time. The value
 * moves linearly from From to To according to the animation clock's progress.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace SolteVan.Ctrl.StyleExtends
{
    /// <summary>
    /// 行高/列宽（GridLength）动画：按进度从 From 线性变到 To
    /// </summary>
    public class GridLengthAnimation : AnimationTimeline
    {
        public static readonly DependencyProperty FromProperty =
            DependencyProperty.Register("From", typeof(GridLength), typeof(GridLengthAnimation));

        public static readonly DependencyProperty ToProperty =
            DependencyProperty.Register("To", typeof(GridLength), typeof(GridLengthAnimation));

        public GridLength From
        {
            get { return (GridLength)GetValue(FromProperty); }
            set { SetValue(FromProperty, value); }
        }

        public GridLength To
        {
            get { return (GridLength)GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        public override Type TargetPropertyType
        {
            get { return typeof(GridLength); }
        }

        public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock)
        {
            double progress = animationClock.CurrentProgress.Value;
            // Only the number is interpolated, and the unit always comes from To. For example,
            // From 100 and To 300 at progress 0.25 give 100 + 200 × 0.25 = 150. The default origin
            // and destination arguments are ignored.
            return new GridLength(From.Value + (To.Value - From.Value) * progress, To.GridUnitType);
        }

        protected override Freezable CreateInstanceCore()
        {
            // Freezable needs a new instance of the concrete type so that WPF can clone and freeze
            // the animation.
            return new GridLengthAnimation();
        }
    }
}
