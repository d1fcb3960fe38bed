/*
 * Draws a translucent copy of an element under the mouse pointer, for drag-and-drop feedback.
 * OnRender places the image using the live cursor position from Win32, converted into the
 * adorner's coordinates. UpdatePosition only stores a point and requests a redraw.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace VeltaVia.Modules.DragDropHelper
{
    /// <summary>
    /// Usage :
    /// AdornerLayer.GetAdornerLayer( itemsPresenter ).Add( new DragDropAdorner( itemsPresenter ) )
    /// </summary>
    public class DragDropAdorner : Adorner
    {
        #region Constructor

        /// <summary>
        /// Only this constructor sets _parentFrameworkElement, which OnRender needs in order to
        /// draw anything. Disabling hit testing lets mouse input pass through to the elements
        /// beneath.
        /// </summary>
        public DragDropAdorner(UIElement parent)
            : base(parent)
        {
            IsHitTestVisible = false;
            this._parentFrameworkElement = parent as FrameworkElement;
        }

        public DragDropAdorner(UIElement adornedElement, Point offset)
            : base(adornedElement)
        {
            this._positionOffset = offset;
            _adornerBrush = new VisualBrush(AdornedElement);
            _adornerBrush.Opacity = _opacity;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The stored location is not used by OnRender; the call mainly triggers a new OnRender
        /// pass.
        /// </summary>
        public void UpdatePosition(Point location)
        {
            _location = location;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (_parentFrameworkElement != null)
            {
                Win32.POINT p;
                p = new Win32.POINT();
                // GetCursorPos returns screen coordinates; if the call fails, nothing is drawn in
                // this pass.
                if (Win32.GetCursorPos(ref p))
                {
                    // PointFromScreen converts the cursor into this adorner's local coordinates.
                    Point point = this.PointFromScreen(new Point(p.X, p.Y));

                    // This centres the rectangle on the cursor. For example, a 200×40 element with
                    // the cursor at (300,100) gives a rectangle starting at (200,80), sized
                    // 200×40.
                    Rect adornerRect = new Rect(point.X - _parentFrameworkElement.ActualWidth * 0.5, point.Y - _parentFrameworkElement.ActualHeight * 0.5
                        , _parentFrameworkElement.ActualWidth, _parentFrameworkElement.ActualHeight);
                    // The 0.4 opacity applies to both rectangles until Pop.
                    drawingContext.PushOpacity(_opacity);
                    // The system highlight brush is drawn first as a background and is skipped
                    // when the resource is not found. The element's own image is then drawn on
                    // top.
                    Brush parentBackground = _parentFrameworkElement.TryFindResource(SystemColors.HighlightBrushKey) as Brush;
                    if (parentBackground != null)
                        drawingContext.DrawRectangle(parentBackground, new Pen(Brushes.Transparent, 0.0), adornerRect);
                    drawingContext.DrawRectangle(new VisualBrush(_parentFrameworkElement), new Pen(Brushes.Transparent, 0.0),
                             adornerRect);
                    drawingContext.Pop();
                }
            }
        }
        #endregion

        #region Data

        private Brush _adornerBrush;
        private Point _location;
        private Point _positionOffset;
        private double _opacity = 0.4;
        FrameworkElement _parentFrameworkElement = null;
        #endregion
    }
}
