// Stand-in for the Transitionals control library's TransitionElement (namespace
// Transitionals.Controls): shows its Content and plays its Transition each time the content
// changes.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Transitionals.Controls
{
    public class TransitionElement : FrameworkElement
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(
            "Content", typeof(object), typeof(TransitionElement), new PropertyMetadata(null, OnContentChanged));

        public static readonly DependencyProperty TransitionProperty = DependencyProperty.Register(
            "Transition", typeof(Transition), typeof(TransitionElement), new PropertyMetadata(null));

        // The content is shown through a presenter, so an element still placed elsewhere can be
        // given as Content and moved out of its old parent before the next layout pass.
        private readonly ContentPresenter presenter = new ContentPresenter();

        public TransitionElement()
        {
            this.AddVisualChild(this.presenter);
        }

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public Transition Transition
        {
            get { return (Transition)GetValue(TransitionProperty); }
            set { SetValue(TransitionProperty, value); }
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return this.presenter;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            this.presenter.Measure(availableSize);
            return this.presenter.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            this.presenter.Arrange(new Rect(finalSize));
            return finalSize;
        }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TransitionElement element = (TransitionElement)d;
            element.presenter.Content = e.NewValue;
            if (element.Transition != null)
            {
                element.Transition.Begin(element.presenter);
            }
        }
    }
}
