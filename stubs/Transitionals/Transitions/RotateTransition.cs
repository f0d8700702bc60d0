// Stand-in for the Transitionals control library's RotateTransition (namespace
// Transitionals.Transitions): the new content turns in about its vertical centre line.
using System.Windows;
using System.Windows.Media;

namespace Transitionals.Transitions
{
    public class RotateTransition : Transition
    {
        protected internal override void Begin(UIElement target)
        {
            ScaleTransform scale = new ScaleTransform();
            target.RenderTransformOrigin = new Point(0.5, 0.5);
            target.RenderTransform = scale;
            Animate(scale, ScaleTransform.ScaleXProperty, 0, 1);
        }
    }
}
