/*
 * Resizes the FrameworkElement held in the thumb's DataContext while the thumb is dragged; that
 * element is placed on a Canvas. The thumb's own HorizontalAlignment and VerticalAlignment choose
 * which edges move, and moving a Left or Top edge also shifts the element's Canvas position so the
 * opposite edge stays put. The DragDelta handler computes a new width and height and clamps them
 * to the element's Min and Max sizes, and optionally to the parent Canvas. It then applies them
 * through ResizeWidth and ResizeHeight.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Resizing
{
    class ResizeThumb : Thumb
    {
        /// <summary>
        /// When true, one computed size is applied to both width and height. Width is used if the
        /// thumb drives it, otherwise height.
        /// </summary>
        public static readonly DependencyProperty IsSquareProperty = DependencyProperty.Register("IsSquare", typeof(bool), typeof(ResizeThumb));
        public bool IsSquare
        {
            get
            {
                return (bool)GetValue(IsSquareProperty);
            }
            set
            {
                SetValue(IsSquareProperty, value);
            }
        }

        /// <summary>
        /// When true and the element's Parent is a Canvas, a dragged edge is stopped at the canvas
        /// bounds.
        /// </summary>
        public static readonly DependencyProperty LimitInParentProperty = DependencyProperty.Register("LimitInParent", typeof(bool), typeof(ResizeThumb));
        public bool LimitInParent
        {
            get
            {
                return (bool)GetValue(LimitInParentProperty);
            }
            set
            {
                SetValue(LimitInParentProperty, value);
            }
        }

        public ResizeThumb()
        {
            DragDelta += ResizeThumb_DragDelta;
        }

        void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement el = DataContext as FrameworkElement;

            // An unset Canvas.Left or Canvas.Top reads as NaN, so it is set to 0; otherwise every
            // position computed below would be NaN.
            if (double.IsNaN(Canvas.GetLeft(el)))
                Canvas.SetLeft(el, 0);

            if (double.IsNaN(Canvas.GetTop(el)))
                Canvas.SetTop(el, 0);

            Canvas parent = el.Parent as Canvas;
            // A value of 0 marks an axis this thumb does not drive (alignment Center or Stretch),
            // and that axis is then left unresized.
            double width = 0, height = 0;
            double left = Canvas.GetLeft(el);
            double top = Canvas.GetTop(el);

            if (HorizontalAlignment == HorizontalAlignment.Left || HorizontalAlignment == HorizontalAlignment.Right)
            {
                if (HorizontalAlignment == HorizontalAlignment.Left)
                {
                    width = el.ActualWidth - e.HorizontalChange;
                    // Example: with left = 10 and HorizontalChange = -15, the edge would reach -5,
                    // so width becomes ActualWidth + 10 and the edge stops at 0. The limit is
                    // skipped once the width is already at MaxWidth.
                    if (LimitInParent && parent != null && left + e.HorizontalChange < 0 && el.ActualWidth != el.MaxWidth)
                        width = el.ActualWidth + left;
                }
                else
                {
                    width = el.ActualWidth + e.HorizontalChange;
                    if (LimitInParent && parent != null && left + el.ActualWidth + e.HorizontalChange > parent.ActualWidth && el.ActualWidth != el.MaxWidth)
                        width = parent.ActualWidth - left;
                }

                // Min and Max are clamped after the canvas limit, so MinWidth can still push the
                // edge past the canvas.
                if (width > el.MaxWidth)
                    width = el.MaxWidth;
                if (width < el.MinWidth)
                    width = el.MinWidth;
            }

            if (VerticalAlignment == VerticalAlignment.Top || VerticalAlignment == VerticalAlignment.Bottom)
            {
                if (VerticalAlignment == VerticalAlignment.Top)
                {
                    height = el.ActualHeight - e.VerticalChange;
                    if (LimitInParent && parent != null && top + e.VerticalChange < 0 && el.ActualHeight != el.MaxHeight)
                        height = el.ActualHeight + top;
                }
                else
                {
                    height = el.ActualHeight + e.VerticalChange;
                    if (LimitInParent && parent != null && top + el.ActualHeight + e.VerticalChange > parent.ActualHeight && el.ActualHeight != el.MaxHeight)
                        height = parent.ActualHeight - top;
                }

                if (height > el.MaxHeight)
                    height = el.MaxHeight;
                if (height < el.MinHeight)
                    height = el.MinHeight;
            }

            if (IsSquare)
            {
                // When the square would cross the canvas edge, the resize is skipped entirely
                // rather than clamped.
                if (width != 0)
                {
                    if (!LimitInParent || parent == null || width + top < parent.ActualHeight)
                    {
                        ResizeWidth(el, width, left);
                        ResizeHeight(el, width, top);
                    }
                }
                else if (height != 0)
                {
                    if (!LimitInParent || parent == null || height + left <= parent.ActualWidth)
                    {
                        ResizeWidth(el, height, left);
                        ResizeHeight(el, height, top);
                    }
                }
            }
            else
            {
                if (width != 0)
                    ResizeWidth(el, width, left);

                if (height != 0)
                    ResizeHeight(el, height, top);
            }
        }

        private void ResizeWidth(FrameworkElement el, double width, double left)
        {
            if (HorizontalAlignment == HorizontalAlignment.Left)
            {
                // ActualWidth still holds the size from the last layout pass, so shifting by the
                // difference keeps the right edge fixed; for example, left 50, old width 100 and
                // new width 120 give left 30.
                Canvas.SetLeft(el, left + (el.ActualWidth - width));
            }

            el.Width = width;
        }

        private void ResizeHeight(FrameworkElement el, double height, double top)
        {
            if (VerticalAlignment == VerticalAlignment.Top)
            {
                // Shifting by the old height minus the new height keeps the bottom edge fixed.
                Canvas.SetTop(el, Canvas.GetTop(el) + (el.ActualHeight - height));
            }

            el.Height = height;
        }
    }
}
