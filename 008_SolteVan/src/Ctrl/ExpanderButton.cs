/*
 * Provides a toggle button that shows or hides another element, ContentControl. Each click reads
 * IsChecked after it toggles: checked shows the content, unchecked hides it, and the tooltip
 * switches between the two ConditionExpanderToolTip strings. When the content sits directly in a
 * Grid, ExpandOrientation chooses whether its column or its row is affected. That length is set to
 * zero pixels on hide and back to the first-seen length on show. The content's Visibility is then
 * set through a key-frame animation rather than directly.
 */
namespace SolteVan.Ctrl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using TelsaFen.Common;


    public class ExpanderButton : ToggleButton
    {
        public static readonly DependencyProperty ContentControlProperty =
            DependencyProperty.Register("ContentControl", typeof(UIElement), typeof(ExpanderButton), new PropertyMetadata(null));
                
        /// <summary>
        /// The default is Horizontal, so the callback runs only when the value moves away from it
        /// or changes later.
        /// </summary>
        public static readonly DependencyProperty ExpandOrientationProperty =
             DependencyProperty.Register("ExpandOrientation", typeof(Orientation), typeof(ExpanderButton), new PropertyMetadata(Orientation.Horizontal, ExpanderOrientationChangedCallback));

        public UIElement ContentControl
        {
            get
            {
                return (UIElement)GetValue(ContentControlProperty);
            }

            set
            {
                SetValue(ContentControlProperty, value);
            }
        }

        public Orientation ExpandOrientation
        {
            get
            {
                return (Orientation)GetValue(ExpandOrientationProperty);
            }
            set
            {
                SetValue(ExpandOrientationProperty, value);
            }
        }

        /// <summary>
        /// Each cache is filled the first time that orientation is used and is never refreshed.
        /// Showing therefore always restores the length seen before the first hide, and the row and
        /// column caches stay independent.
        /// </summary>
        private GridLength? columnWidth;
        private GridLength? rowHeight;

        static ExpanderButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpanderButton), new FrameworkPropertyMetadata(typeof(ExpanderButton)));
        }

        public ExpanderButton()
        {
            this.ToolTip = ConditionExpanderToolTip.Collapse;
            this.Click += new RoutedEventHandler(ExpanderButton_Click);
            // Rotates around the centre, so the 90-degree turn for Vertical leaves the button in
            // place.
            this.RenderTransformOrigin = new Point(0.5,0.5);
        }

        public void OnExpanderOrientationChanged()
        {
            // Only Vertical assigns a transform here.
            if (ExpandOrientation == Orientation.Vertical)
            {
                RotateTransform rotateTransform = new RotateTransform();
                rotateTransform.Angle = 90;
                this.RenderTransform = rotateTransform;
            }
        }

        private void ShowHideAnimation(bool isShow)
        {
            Grid grid = null;

            FrameworkElement fElement = ContentControl as FrameworkElement;
            if (fElement != null)
            {
                grid = fElement.Parent as Grid;
            }

            if (grid != null)
            {
                if (this.ExpandOrientation == Orientation.Horizontal)
                {
                    int colIndex = Grid.GetColumn(ContentControl);
                    // The length is cached before the first write, because after a hide the column
                    // holds 0px and that value must not be captured.
                    if (!columnWidth.HasValue)
                    {
                        this.columnWidth = grid.ColumnDefinitions[colIndex].Width;
                    }

                    if (isShow)
                    {
                        grid.ColumnDefinitions[colIndex].Width = this.columnWidth.Value;
                    }
                    else
                    {
                        grid.ColumnDefinitions[colIndex].Width = new GridLength(0, GridUnitType.Pixel);
                    }
                }
                else
                {
                    int rowIndex = Grid.GetRow(ContentControl);
                    if (!rowHeight.HasValue)
                    {
                        this.rowHeight = grid.RowDefinitions[rowIndex].Height;
                    }

                    if (isShow)
                    {
                        grid.RowDefinitions[rowIndex].Height = this.rowHeight.Value;
                    }
                    else
                    {
                        grid.RowDefinitions[rowIndex].Height = new GridLength(0, GridUnitType.Pixel);
                    }
                }
            }

            // The single discrete frame at time zero applies the new Visibility at once. An
            // animation's default FillBehavior is HoldEnd, so the value stays held after the
            // one-second duration and overrides any local Visibility set later.
            ObjectAnimationUsingKeyFrames showHideKeyFrameAnimation = new ObjectAnimationUsingKeyFrames();
            showHideKeyFrameAnimation.Duration = new TimeSpan(0, 0, 1);

            if (isShow)
            {
                DiscreteObjectKeyFrame showKeyFrame = new DiscreteObjectKeyFrame(Visibility.Visible, TimeSpan.FromSeconds(0));
                showHideKeyFrameAnimation.KeyFrames.Add(showKeyFrame);
            }
            else
            {
                DiscreteObjectKeyFrame hideKeyFrame = new DiscreteObjectKeyFrame(Visibility.Collapsed, TimeSpan.FromSeconds(0));
                showHideKeyFrameAnimation.KeyFrames.Add(hideKeyFrame);
            }
            this.ContentControl.BeginAnimation(ExpanderButton.VisibilityProperty, showHideKeyFrameAnimation);
        }

        private void ExpanderButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btn = sender as ToggleButton;
            if (btn != null && this.ContentControl != null)
            {
                // IsChecked.Value requires a non-null IsChecked. A three-state button in its
                // indeterminate state would throw InvalidOperationException here.
                if (btn.IsChecked.Value)
                {
                    btn.ToolTip = ConditionExpanderToolTip.Collapse;
                    this.ShowHideAnimation(true);
                }
                else
                {
                    btn.ToolTip = ConditionExpanderToolTip.Expander;
                    this.ShowHideAnimation(false);
                }
            }
        }

        private static void ExpanderOrientationChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                ExpanderButton theObj = dObj as ExpanderButton;
                if (theObj != null)
                {
                    theObj.OnExpanderOrientationChanged();
                }
            }
        }
    }

    public class ConditionExpanderToolTip
    {
        /// <summary>
        /// These static fields are resolved once, when the class is first used, so later lookups
        /// keep the strings from that moment.
        /// </summary>
        public static string Expander = IsFitLanguageService.GetString("LNG_CustomKey126");
        public static string Collapse = IsFitLanguageService.GetString("LNG_CustomKey127");
    }
}
