// Stand-in for the Transitionals control library's Transition (namespace Transitionals): the
// base of the animations a TransitionElement plays when it is given new content.
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Transitionals
{
    public abstract class Transition
    {
        /// <summary>
        /// 对刚换上新内容的元素播放过渡动画
        /// </summary>
        protected internal abstract void Begin(UIElement target);

        /// <summary>
        /// 半秒内把属性从 from 变到 to，结束后回到属性本身的值
        /// </summary>
        protected static void Animate(IAnimatable target, DependencyProperty property, double from, double to)
        {
            DoubleAnimation animation = new DoubleAnimation(from, to, TimeSpan.FromSeconds(0.5));
            animation.FillBehavior = FillBehavior.Stop;
            target.BeginAnimation(property, animation);
        }
    }
}
