// Stand-in for the Transitionals control library's FadeAndGrowTransition (namespace
// Transitionals.Transitions): the new content fades in while growing from half size.
using System.Windows;
using System.Windows.Media;

namespace Transitionals.Transitions
{
    public class FadeAndGrowTransition : Transition
    {
        protected internal override void Begin(UIElement target)
        {
            ScaleTransform scale = new ScaleTransform();
            target.RenderTransformOrigin = new Point(0.5, 0.5);
            target.RenderTransform = scale;
            Animate(target, UIElement.OpacityProperty, 0, 1);
            Animate(scale, ScaleTransform.ScaleXProperty, 0.5, 1);
            Animate(scale, ScaleTransform.ScaleYProperty, 0.5, 1);
        }
    }
}
