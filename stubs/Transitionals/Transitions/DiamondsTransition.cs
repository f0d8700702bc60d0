// Stand-in for the Transitionals control library's DiamondsTransition (namespace
// Transitionals.Transitions): the new content fades in.
using System.Windows;

namespace Transitionals.Transitions
{
    public class DiamondsTransition : Transition
    {
        protected internal override void Begin(UIElement target)
        {
            Animate(target, UIElement.OpacityProperty, 0, 1);
        }
    }
}
