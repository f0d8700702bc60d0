/*
 * Starts WPF storyboard animations on a FrameworkElement: uniform scaling on both axes, a property
 * of a translate or rotate transform, or a double property set directly on the element. The scale,
 * translate and rotate groups first make sure RenderTransform holds the transform type their
 * property path goes through. Each group then builds a storyboard of
 * DoubleAnimationUsingKeyFrames. That storyboard has an end key frame at the duration, plus a key
 * frame at time zero only when the start value is not NaN. The short overloads fill in NaN for the
 * start, (-99, 0) for the default centre origin, no callback and no easing, and forward to one
 * full method per group. The callback, when given, is attached to the storyboard's Completed
 * event.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;

namespace TelsaFen.Animation
{
    public static class AnimationHelper
    {

        #region Scale
        /// <summary>
        /// Shortest scale form: animates ScaleX and ScaleY together from their current value to
        /// i_ScaleVaule about the element's centre, with no easing and no callback; for example 1.2
        /// over 0.3 seconds grows the element by a fifth around its middle.
        /// </summary>
        public static void ScaleTransformAnimation(FrameworkElement i_element, double i_ScaleVaule, double i_durationSeconds)
        {
            ScaleTransformAnimation(i_element, i_ScaleVaule, i_durationSeconds, new Point(-99, 0), null, false);
        }

        public static void ScaleTransformAnimation(FrameworkElement i_element, double i_ScaleVaule, double i_durationSeconds, bool i_isEasing)
        {
            ScaleTransformAnimation(i_element, i_ScaleVaule, i_durationSeconds, new Point(-99, 0), null, i_isEasing);
        }

        public static void ScaleTransformAnimation(FrameworkElement i_element, double i_ScaleVaule, double i_durationSeconds, Point i_originPoint, bool i_isEasing)
        {
            ScaleTransformAnimation(i_element, i_ScaleVaule, i_durationSeconds, i_originPoint, null, i_isEasing);
        }

        public static void ScaleTransformAnimation(FrameworkElement i_element, double i_ScaleVaule, double i_durationSeconds, Action<object, EventArgs> i_action)
        {
            ScaleTransformAnimation(i_element, i_ScaleVaule, i_durationSeconds, new Point(-99, 0), i_action, false);
        }

        /// <summary>
        /// From-to overloads pin the start value: with 0 and 1 the element jumps to zero size and
        /// grows to full size, whatever its scale was before.
        /// </summary>
        public static void ScaleTransformAnimation(FrameworkElement i_element, double i_fromVaule, double i_toVaule, double i_durationSeconds)
        {
            ScaleTransformAnimation(i_element, i_fromVaule, i_toVaule, i_durationSeconds, new Point(-99, 0), null, false);
        }

        public static void ScaleTransformAnimation(FrameworkElement i_i_element, double i_fromVaule, double i_toVaule, double i_durationSeconds, bool i_isEasing)
        {
            ScaleTransformAnimation(i_i_element, i_fromVaule, i_toVaule, i_durationSeconds, new Point(-99, 0), null, i_isEasing);
        }

        public static void ScaleTransformAnimation(FrameworkElement i_element, double i_fromVaule, double i_toVaule, double i_durationSeconds, Point i_originPoint)
        {
            ScaleTransformAnimation(i_element, i_fromVaule, i_toVaule, i_durationSeconds, i_originPoint, null, false);
        }

        public static void ScaleTransformAnimation(FrameworkElement i_element, double i_fromVaule, double i_toVaule, double i_durationSeconds, Action<object, EventArgs> i_action)
        {
            ScaleTransformAnimation(i_element, i_fromVaule, i_toVaule, i_durationSeconds, new Point(-99, 0), i_action, false);
        }

        public static void ScaleTransformAnimation(FrameworkElement i_element, double i_fromVaule, double i_toVaule, double i_durationSeconds, Point i_originPoint, Action<object, EventArgs> i_action)
        {
            ScaleTransformAnimation(i_element, i_fromVaule, i_toVaule, i_durationSeconds, i_originPoint, i_action, false);
        }

        /// <summary>
        /// Passes NaN as the start, which the full method reads as starting from the current scale.
        /// </summary>
        public static void ScaleTransformAnimation(FrameworkElement i_element, double i_ScaleVaule, double i_durationSeconds, Point i_originPoint, Action<object, EventArgs> i_action, bool i_isEasing)
        {
            ScaleTransformAnimation(i_element, double.NaN, i_ScaleVaule, i_durationSeconds, i_originPoint, i_action, i_isEasing);
        }

        /// <summary>
        /// Sets the origin, ensures a ScaleTransform, then puts identical key frames for ScaleX and
        /// ScaleY into one storyboard so both axes move in step.
        /// </summary>
        public static void ScaleTransformAnimation(FrameworkElement i_element, double i_fromVaule, double i_toVaule, double i_durationSeconds, Point i_originPoint, Action<object, EventArgs> i_action, bool i_isEasing)
        {
            //操作对象
            if (i_originPoint.X == -99)
            {
                // Only X is compared with the sentinel, so any point whose X is -99 selects the
                // centre; RenderTransformOrigin is relative, so 0.5 means half the rendered width
                // and height.
                i_element.RenderTransformOrigin = new Point(0.5, 0.5);
            }
            else
            {
                // A caller-given origin is read as a fraction of the element's size, so (0, 0)
                // scales from the top-left corner and (1, 1) from the bottom-right.
                i_element.RenderTransformOrigin = i_originPoint;
            }

            //动画变换对象
            ScaleTransform sTran = i_element.RenderTransform as ScaleTransform;
            if (sTran == null)
            {
                sTran = new ScaleTransform();
                // CenterX and CenterY are in device-independent units, not fractions, so 0.5
                // shifts the centre by half a unit beyond the relative origin set above.
                sTran.CenterX = 0.5;
                sTran.CenterY = 0.5;
                // An existing ScaleTransform is kept, so the scale continues from its current
                // value. Any other RenderTransform, such as a translate or rotate, is replaced.
                i_element.RenderTransform = sTran;
            }

            // A new storyboard is built per call; its Completed event passes the storyboard's
            // clock as the sender to the callback.
            Storyboard storyboard = new Storyboard();
            if (null != i_action)
            {
                storyboard.Completed += (obj, e) => { i_action(obj, e); };
            }

            DoubleAnimationUsingKeyFrames daanimation = new DoubleAnimationUsingKeyFrames();
            daanimation.AutoReverse = false;
            // HoldEnd keeps the end value after the duration, so the element stays at i_toVaule
            // instead of returning to its base scale.
            daanimation.FillBehavior = FillBehavior.HoldEnd;
            // The path goes through RenderTransform, which is why a ScaleTransform must be in
            // place first; no explicit target is set, so BeginStoryboard below makes i_element the
            // target.
            Storyboard.SetTargetProperty(daanimation, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleX)"));

            EasingDoubleKeyFrame ed1 = new EasingDoubleKeyFrame();
            ed1.KeyTime = TimeSpan.FromSeconds(i_durationSeconds);
            ed1.Value = i_toVaule;
            // BackEase in EaseOut mode overshoots and settles back, so scaling to 1 briefly passes
            // 1 before resting on it; it shapes only the segment that ends at this key frame.
            if (i_isEasing)
            {
                BackEase be = new BackEase();
                be.EasingMode = EasingMode.EaseOut;
                ed1.EasingFunction = be;
            }
            // double.Equals treats NaN as equal to NaN, unlike ==, so NaN works as the no-start
            // marker; without a key frame at time 0 the animation starts from the current value,
            // for example from 0.8 up to 1.
            if (!i_fromVaule.Equals(double.NaN))
            {
                EasingDoubleKeyFrame f1 = new EasingDoubleKeyFrame();
                f1.KeyTime = TimeSpan.FromSeconds(0);
                f1.Value = i_fromVaule;
                daanimation.KeyFrames.Add(f1);
            }
            daanimation.KeyFrames.Add(ed1);
            storyboard.Children.Add(daanimation);

            // Same key frames for ScaleY; FillBehavior keeps its default, which is also HoldEnd,
            // so both axes stay at the end value.
            daanimation = new DoubleAnimationUsingKeyFrames();
            daanimation.AutoReverse = false;
            Storyboard.SetTargetProperty(daanimation, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleY)"));
            ed1 = new EasingDoubleKeyFrame();
            ed1.KeyTime = TimeSpan.FromSeconds(i_durationSeconds);
            ed1.Value = i_toVaule;
            if (i_isEasing)
            {
                BackEase be = new BackEase();
                be.EasingMode = EasingMode.EaseOut;
                ed1.EasingFunction = be;
            }
            if (!i_fromVaule.Equals(double.NaN))
            {
                EasingDoubleKeyFrame f1 = new EasingDoubleKeyFrame();
                f1.KeyTime = TimeSpan.FromSeconds(0);
                f1.Value = i_fromVaule;
                daanimation.KeyFrames.Add(f1);
            }
            daanimation.KeyFrames.Add(ed1);
            storyboard.Children.Add(daanimation);
            storyboard.SpeedRatio = 1;

            // Begun with the default SnapshotAndReplace handoff, so a new call replaces a running
            // scale animation on the same properties and continues from their current animated
            // value.
            i_element.BeginStoryboard(storyboard);
        }

        #endregion

        #region Translate

        /// <summary>
        /// 位移动画
        /// </summary>
        /// <param name="i_element">要设置动画的对象</param>
        /// <param name="dp">要设置动画的依赖属性(控件的依赖属性,取控件类型相同的依赖属性大部分情况下是可以的)</param>
        /// <param name="i_toVaule">依赖属性最终值</param>
        /// <param name="i_durationSeconds">动画持续时间</param>
        public static void TranslateTransformAnimation(FrameworkElement i_element, DependencyProperty dp, double i_toVaule, double i_durationSeconds)
        {
            TranslateTransformAnimation(i_element, dp, i_toVaule, i_durationSeconds, null);
        }


        /// <summary>
        /// 位移动画
        /// </summary>
        /// <param name="i_element">要设置动画的对象</param>
        /// <param name="dp">要设置动画的依赖属性(控件的依赖属性,取控件类型相同的依赖属性大部分情况下是可以的)</param>
        /// <param name="i_fromVaule">依赖属性初始值</param>
        /// <param name="i_toVaule">依赖属性最终值</param>
        /// <param name="i_durationSeconds">动画持续时间</param>
        public static void TranslateTransformAnimation(FrameworkElement i_element, DependencyProperty dp, double i_fromVaule, double i_toVaule, double i_durationSeconds)
        {
            TranslateTransformAnimation(i_element, dp, i_fromVaule, i_toVaule, i_durationSeconds, null);
        }


        /// <summary>
        /// 位移动画
        /// </summary>
        /// <param name="i_element">要设置动画的对象</param>
        /// <param name="dp">要设置动画的依赖属性(控件的依赖属性,取控件类型相同的依赖属性大部分情况下是可以的)</param>
        /// <param name="i_toVaule">依赖属性最终值</param>
        /// <param name="i_durationSeconds">动画持续时间</param>
        /// <param name="action">执行动画后需要额外执行的委托</param>
        public static void TranslateTransformAnimation(FrameworkElement i_element, DependencyProperty dp, double i_toVaule, double i_durationSeconds, Action<object, EventArgs> action)
        {
            // Passes NaN as the start, so the move begins from the transform's current offset.
            TranslateTransformAnimation(i_element, dp, double.NaN, i_toVaule, i_durationSeconds, action);
        }


        /// <summary>
        /// 位移动画
        /// </summary>
        /// <param name="i_element">要设置动画的对象</param>
        /// <param name="dp">要设置动画的依赖属性(控件的依赖属性,取控件类型相同的依赖属性大部分情况下是可以的)</param>
        /// <param name="i_fromVaule">依赖属性初始值</param>
        /// <param name="i_toVaule">依赖属性最终值</param>
        /// <param name="i_durationSeconds">动画持续时间</param>
        /// <param name="action">执行动画后需要额外执行的委托</param>
        public static void TranslateTransformAnimation(FrameworkElement i_element, DependencyProperty dp, double i_fromVaule, double i_toVaule, double i_durationSeconds, Action<object, EventArgs> action)
        {
            //操作对象
            if (!(i_element.RenderTransform is TranslateTransform))
            {
                // Any other RenderTransform, including a ScaleTransform from the scale helper, is
                // replaced by a TranslateTransform at offset zero, dropping that scale; an
                // existing TranslateTransform is reused with its offset.
                i_element.RenderTransformOrigin = new Point(0.5, 0.5);
                TranslateTransform tran = new TranslateTransform();
                i_element.RenderTransform = tran;
            }

            Storyboard storyboard = new Storyboard();
            if (null != action)
            {
                storyboard.Completed += (obj, e) => { action(obj, e); };
            }

            DoubleAnimationUsingKeyFrames daanimation = new DoubleAnimationUsingKeyFrames();
            daanimation.AutoReverse = false;
            daanimation.FillBehavior = FillBehavior.HoldEnd;
            // Only dp.Name is used, looked up on TranslateTransform, so
            // TranslateTransform.XProperty gives
            // '(UIElement.RenderTransform).(TranslateTransform.X)', a horizontal move in
            // device-independent units.
            Storyboard.SetTargetProperty(daanimation, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform." + dp.Name + ")"));
            if (!i_fromVaule.Equals(double.NaN))
            {
                EasingDoubleKeyFrame f1 = new EasingDoubleKeyFrame();
                f1.KeyTime = TimeSpan.FromSeconds(0);
                f1.Value = i_fromVaule;
                daanimation.KeyFrames.Add(f1);
            }
            // No easing is set, so the move is linear: 0 to 100 over 0.5 seconds covers 20 units
            // every tenth of a second.
            EasingDoubleKeyFrame ed1 = new EasingDoubleKeyFrame();
            ed1.KeyTime = TimeSpan.FromSeconds(i_durationSeconds);
            ed1.Value = i_toVaule;
            daanimation.KeyFrames.Add(ed1); storyboard.Children.Add(daanimation);
            i_element.BeginStoryboard(storyboard);
        }


        #endregion

        #region Doublue

        /// <summary>
        /// Double动画
        /// </summary>
        /// <param name="i_element">要设置动画的对象</param>
        /// <param name="dp">要设置动画的依赖属性(控件的依赖属性,取控件类型相同的依赖属性大部分情况下是可以的)</param>
        /// <param name="i_toVaule">依赖属性最终值</param>
        /// <param name="i_durationSeconds">动画持续时间</param>
        public static void DoublueAnimation(FrameworkElement i_element, DependencyProperty dp, double i_toVaule, double i_durationSeconds)
        {
            DoublueAnimation(i_element, dp, i_toVaule, i_durationSeconds, null);
        }

        /// <summary>
        /// Double动画
        /// </summary>
        /// <param name="i_element">要设置动画的对象</param>
        /// <param name="dp">要设置动画的依赖属性(控件的依赖属性,取控件类型相同的依赖属性大部分情况下是可以的)</param>
        /// <param name="i_fromVaule">依赖属性初始值</param>
        /// <param name="i_toVaule">依赖属性最终值</param>
        /// <param name="i_durationSeconds">动画持续时间</param>
        public static void DoublueAnimation(FrameworkElement i_element, DependencyProperty dp, double i_fromVaule, double i_toVaule, double i_durationSeconds)
        {
            DoublueAnimation(i_element, dp, i_fromVaule, i_toVaule, i_durationSeconds, null);
        }


        /// <summary>
        /// Double动画
        /// </summary>
        /// <param name="i_element">要设置动画的对象</param>
        /// <param name="dp">要设置动画的依赖属性(控件的依赖属性,取控件类型相同的依赖属性大部分情况下是可以的)</param>
        /// <param name="i_toVaule">依赖属性最终值</param>
        /// <param name="i_durationSeconds">动画持续时间</param>
        /// <param name="action">执行动画后需要额外执行的委托</param>
        public static void DoublueAnimation(FrameworkElement i_element, DependencyProperty dp, double i_toVaule, double i_durationSeconds, Action<object, EventArgs> action)
        {
            DoublueAnimation(i_element, dp, double.NaN, i_toVaule, i_durationSeconds, action);
        }

        /// <summary>
        /// Double动画
        /// </summary>
        /// <param name="i_element">要设置动画的对象</param>
        /// <param name="dp">要设置动画的依赖属性(控件的依赖属性,取控件类型相同的依赖属性大部分情况下是可以的)</param>
        /// <param name="i_fromVaule">依赖属性初始值</param>
        /// <param name="i_toVaule">依赖属性最终值</param>
        /// <param name="i_durationSeconds">动画持续时间</param>
        /// <param name="action">执行动画后需要额外执行的委托</param>
        public static void DoublueAnimation(FrameworkElement i_element, DependencyProperty dp, double i_fromVaule, double i_toVaule, double i_durationSeconds, Action<object, EventArgs> action)
        {
            // RenderTransform and its origin are left untouched here; the property is animated
            // directly on the element.
            Storyboard storyboard = new Storyboard();
            if (null != action)
            {
                storyboard.Completed += (obj, e) => { action(obj, e); };
            }

            DoubleAnimationUsingKeyFrames daanimation = new DoubleAnimationUsingKeyFrames();
            daanimation.AutoReverse = false;
            daanimation.FillBehavior = FillBehavior.HoldEnd;
            // The path qualifies dp.Name with FrameworkElement, so FrameworkElement.WidthProperty
            // gives '(FrameworkElement.Width)' and animates the element's width.
            Storyboard.SetTargetProperty(daanimation, new PropertyPath("(FrameworkElement." + dp.Name + ")"));
            if (!i_fromVaule.Equals(double.NaN))
            {
                EasingDoubleKeyFrame f1 = new EasingDoubleKeyFrame();
                f1.KeyTime = TimeSpan.FromSeconds(0);
                f1.Value = i_fromVaule;
                daanimation.KeyFrames.Add(f1);
            }
            EasingDoubleKeyFrame ed1 = new EasingDoubleKeyFrame();
            ed1.KeyTime = TimeSpan.FromSeconds(i_durationSeconds);
            ed1.Value = i_toVaule;
            daanimation.KeyFrames.Add(ed1);
            storyboard.Children.Add(daanimation);
            i_element.BeginStoryboard(storyboard);
        }


        #endregion

        #region Rotate

        /// <summary>
        /// 旋转动画
        /// </summary>
        /// <param name="i_element">要设置动画的对象</param>
        /// <param name="dp">要设置动画的依赖属性(控件的依赖属性,取控件类型相同的依赖属性大部分情况下是可以的)</param>
        /// <param name="i_fromVaule">依赖属性初始值</param>
        /// <param name="i_toVaule">依赖属性最终值</param>
        /// <param name="i_durationSeconds">动画持续时间</param>
        /// <param name="action">执行动画后需要额外执行的委托</param>
        public static void RotateTransformAnimation(FrameworkElement i_element, DependencyProperty dp, double i_fromVaule, double i_toVaule, double i_durationSeconds, Action<object, EventArgs> action)
        {
            //操作对象
            if (!(i_element.RenderTransform is RotateTransform))
            {
                // Any other RenderTransform is replaced by a RotateTransform at angle 0 about the
                // centre; an existing RotateTransform is reused with its angle.
                i_element.RenderTransformOrigin = new Point(0.5, 0.5);
                RotateTransform tran = new RotateTransform();
                i_element.RenderTransform = tran;
            }

            Storyboard storyboard = new Storyboard();
            if (null != action)
            {
                storyboard.Completed += (obj, e) => { action(obj, e); };
            }

            DoubleAnimationUsingKeyFrames daanimation = new DoubleAnimationUsingKeyFrames();
            daanimation.AutoReverse = false;
            daanimation.FillBehavior = FillBehavior.HoldEnd;
            // Forever restarts the key frames after each cycle, so 0 to 360 over 2 seconds turns
            // the element once every 2 seconds without stopping; the storyboard then has no
            // natural end, so Completed is not raised while it runs.
            daanimation.RepeatBehavior = RepeatBehavior.Forever;
            // dp.Name is looked up on RotateTransform, so RotateTransform.AngleProperty gives the
            // Angle path, measured in degrees.
            Storyboard.SetTargetProperty(daanimation, new PropertyPath("(UIElement.RenderTransform).(RotateTransform." + dp.Name + ")"));
            if (!i_fromVaule.Equals(double.NaN))
            {
                EasingDoubleKeyFrame f1 = new EasingDoubleKeyFrame();
                f1.KeyTime = TimeSpan.FromSeconds(0);
                f1.Value = i_fromVaule;
                daanimation.KeyFrames.Add(f1);
            }
            EasingDoubleKeyFrame ed1 = new EasingDoubleKeyFrame();
            ed1.KeyTime = TimeSpan.FromSeconds(i_durationSeconds);
            ed1.Value = i_toVaule;
            daanimation.KeyFrames.Add(ed1); storyboard.Children.Add(daanimation);
            i_element.BeginStoryboard(storyboard);
        }
        #endregion
    }

    public class AnimationTimeDef
    {
        /// <summary>
        /// Passed as an i_durationSeconds argument, 0.2 means 200 milliseconds.
        /// </summary>
        public const double DurationTime = 0.2;
    }
}
