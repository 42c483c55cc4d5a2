/*
 * Lets the user drag a horizontal band across a WaveForm and writes the band's start and end, in
 * seconds, back to that control. A transparent canvas is the adorner's only visual child and takes
 * the mouse events. Moves place and size the hidden-until-dragged rectangle along X only.
 * ArrangeOverride sets its height, and mouse up turns the band's position into times. Clear hides
 * the band and zeroes both times.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ZenleVik.Shared;

namespace ZenleVik.Shared.Classes
{
    public class WaveFormSelectionAdorner : Adorner
    {
        private VisualCollection visualCollection;
        private Canvas canvas = new Canvas();
        private Rectangle rectangle = new Rectangle();
        private Point startDrag = new Point();
        private double rectangleX;

        /// <summary>
        /// Both the adorned element and the target of the selection times.
        /// </summary>
        private ZenleVik.Shared.WaveForm waveForm;

        public WaveFormSelectionAdorner(WaveForm waveForm)
            : base(waveForm)
        {
            this.waveForm = waveForm;

            visualCollection = new VisualCollection(this);
            visualCollection.Add(canvas);

            //Setup UI
            canvas.Cursor = Cursors.Cross;
            canvas.Background = Brushes.Transparent;
            canvas.MouseDown += Canvas_MouseDown;
            canvas.MouseUp += Canvas_MouseUp;
            canvas.MouseMove += Canvas_MouseMove;
            var style = ((FrameworkElement)AdornedElement).TryFindResource("ImageCropperRectangle") as Style;
            if (style != null && style is Style)
                rectangle.Style = style;
            else
            {
                rectangle.Opacity = 0.4;
                rectangle.Fill = Brushes.Blue;
                rectangle.Stroke = Brushes.Blue;
                rectangle.StrokeThickness = 1;
            }
            // Hidden until the first drag, so the Visibility test on mouse-up can tell whether a
            // band exists.
            rectangle.Visibility = System.Windows.Visibility.Hidden;

            canvas.Children.Add(rectangle);
        }

        public bool HasSelection
        {
            get;
            set;
        }

        protected override int VisualChildrenCount
        {
            get { return visualCollection.Count; }
        }

        /// <summary>
        /// HasSelection keeps its value until the next mouse-up.
        /// </summary>
        public void Clear()
        {
            rectangle.Visibility = System.Windows.Visibility.Hidden;
            waveForm.StartOfSelectionInSeconds = 0;
            waveForm.EndOfSelectionInSeconds = 0;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Leaves 30 units below the selection band; a height under 30 gives an empty band, as
            // WPF rejects a negative height.
            rectangle.Height = Math.Max(0, finalSize.Height - 30);
            canvas.Arrange(new Rect(finalSize));
            return base.ArrangeOverride(finalSize);
        }

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            return visualCollection[index];
        }

        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Capture keeps moves and the release coming when the pointer leaves the canvas.
            startDrag = e.GetPosition(canvas);
            if (!canvas.IsMouseCaptured)
                canvas.CaptureMouse();
        }

        private void Canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (canvas.IsMouseCaptured)
                canvas.ReleaseMouseCapture();

            // A click without dragging keeps the previous rectangle position and width; before any
            // drag or after Clear no rectangle shows, so there is no selection.
            HasSelection = rectangle.Visibility == System.Windows.Visibility.Visible;

            //If there is a selection, need to calculate the start and end times
            if (HasSelection)
                CalculateSelectionTimes();
        }

        private void Canvas_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (canvas.IsMouseCaptured)
            {
                Point mouseDragEndPoint = e.GetPosition(canvas);
                if (mouseDragEndPoint.X < 0)
                    mouseDragEndPoint.X = 0;

                if (mouseDragEndPoint.Y < 0)
                    mouseDragEndPoint.Y = 0;

                if (mouseDragEndPoint.X > canvas.RenderSize.Width)
                    mouseDragEndPoint.X = canvas.RenderSize.Width;

                if (mouseDragEndPoint.Y > canvas.RenderSize.Height)
                    mouseDragEndPoint.Y = canvas.RenderSize.Height;

                // Only X matters; the left edge is the smaller of start and end, and the band
                // always starts at the top.
                double x = startDrag.X < mouseDragEndPoint.X ? startDrag.X : mouseDragEndPoint.X;

                if (rectangle.Visibility == System.Windows.Visibility.Hidden)
                    rectangle.Visibility = System.Windows.Visibility.Visible;

                // The vertical offset is 0; the clamped Y values do not affect the band.
                rectangle.RenderTransform = new TranslateTransform(x, 0);

                double width = Math.Abs(mouseDragEndPoint.X - startDrag.X);
                // The width is the distance between start and end, so a leftward drag from 300 to
                // 120 gives left 120 and width 180.
                rectangle.Width = width;

                rectangleX = x;
            }
        }

        private void CalculateSelectionTimes()
        {
            // Positions are fractions of the adorner width. With width 400, rectangleX 100, band
            // width 50 and SoundLength 8, the start is 0.25*8 = 2 seconds and the end is 0.375*8 =
            // 3 seconds.
            var startPercentage = rectangleX / this.RenderSize.Width;
            var endPercentage = (rectangleX + rectangle.Width) / this.RenderSize.Width;

            // With no positive length the previous times are left unchanged.
            if (waveForm.SoundLength > 0)
            {
                waveForm.StartOfSelectionInSeconds = startPercentage * waveForm.SoundLength;
                waveForm.EndOfSelectionInSeconds = endPercentage * waveForm.SoundLength;
            }
        }
    }


}
