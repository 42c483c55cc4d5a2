/*
 * Draws a drag-to-select rectangle over an Image and turns it into a crop of that image's bitmap.
 * The adorner's only visual child is a transparent canvas, which can still be hit-tested, so it
 * takes the mouse events. Mouse down records the start point and captures the mouse. Each move
 * resizes and moves the rectangle and stores its top-left in rectangleX and rectangleY. Mouse up
 * sets HasSelection. CropImage then scales that rectangle from adorner units to bitmap pixels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;

using Image = System.Windows.Controls.Image;

namespace ZenleVik.Shared.Classes
{
    public class ImageCropperAdorner : Adorner
    {
        private VisualCollection visualCollection;        
        /// <summary>
        /// Only visual child, exposed through VisualChildrenCount and GetVisualChild; without those
        /// overrides it would not be drawn or receive input.
        /// </summary>
        private Canvas canvas = new Canvas();
        private Rectangle rectangle = new Rectangle();
        private Point startDrag = new Point();
        /// <summary>
        /// Top-left of the rectangle in canvas units, kept because the rectangle is placed with a
        /// RenderTransform rather than Canvas.Left or Canvas.Top.
        /// </summary>
        private double rectangleX;
        private double rectangleY;
        
        public ImageCropperAdorner(Image adornedElement)
            : base(adornedElement)
        {
            visualCollection = new VisualCollection(this);
            visualCollection.Add(canvas);

            //Setup UI
            canvas.Cursor = Cursors.Cross;
            canvas.Background = Brushes.Transparent;
            canvas.MouseDown += Canvas_MouseDown;
            canvas.MouseUp += Canvas_MouseUp;
            canvas.MouseMove += Canvas_MouseMove;
            // An application style named ImageCropperRectangle wins; otherwise the rectangle is a
            // visible 50 by 50 box.
            var style = ((FrameworkElement)AdornedElement).TryFindResource("ImageCropperRectangle") as Style;
            if (style != null && style is Style)
                rectangle.Style = style;
            else
            {
                rectangle.Fill = Brushes.White;
                rectangle.Stroke = Brushes.Black;
                rectangle.StrokeThickness = 1;
                rectangle.Width = 50;
                rectangle.Height = 50;
            }

            canvas.Children.Add(rectangle);

            //Set up animation on rectangle
            var storyboard = ((FrameworkElement)AdornedElement).TryFindResource("MarchingAnts") as Storyboard;
            if (storyboard != null)
            {
                Storyboard.SetTarget(storyboard, rectangle);
                storyboard.Begin(rectangle);
            }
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
        /// Gets the region of a rendered image using the current cropper adorner dimensions.
        /// </summary>
        public CroppedBitmap CropImage()
        {
            var wpfImage = (Image)AdornedElement;
            BitmapSource bitmapImage = wpfImage.Source as BitmapSource;

            // The source must be a BitmapSource for the pixel sizes used in the scaling.
            return new CroppedBitmap(bitmapImage, GetActualImageCoordinates(bitmapImage));
        }

        /// <summary>
        /// Maps adorner units to pixels by ratio. With render width 200, PixelWidth 800, rectangleX
        /// 50 and width 100: x is 50/200*800 = 200, and width is min(400, 800-200) = 400.
        /// </summary>
        public Int32Rect GetActualImageCoordinates(BitmapSource bitmapImage)
        {
            // Rounding each value separately can put x plus width one pixel past the image edge, so
            // the width and height are held to what is left of the image.
            int x = (int)Math.Round((rectangleX / this.RenderSize.Width) * bitmapImage.PixelWidth);
            int y = (int)Math.Round((rectangleY / this.RenderSize.Height) * bitmapImage.PixelHeight);
            int width = Math.Min((int)Math.Round((rectangle.Width / this.RenderSize.Width) * bitmapImage.PixelWidth), bitmapImage.PixelWidth - x);
            int height = Math.Min((int)Math.Round((rectangle.Height / this.RenderSize.Height) * bitmapImage.PixelHeight), bitmapImage.PixelHeight - y);

            return new Int32Rect(x, y, width, height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The canvas fills the adorner, so its RenderSize gives the bounds the drag is clamped
            // to.
            canvas.Arrange(new Rect(finalSize));
            return base.ArrangeOverride(finalSize);
        }

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            return visualCollection[index];
        }

        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Capturing keeps move and up events coming when the pointer leaves the canvas
            // mid-drag.
            startDrag = e.GetPosition(canvas);
            if (!canvas.IsMouseCaptured)
                canvas.CaptureMouse();
        }

        private void Canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (canvas.IsMouseCaptured)
                canvas.ReleaseMouseCapture();

            // Set on every mouse-up, including a click with no drag.
            HasSelection = true;
        }

        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (canvas.IsMouseCaptured)
            {
                Point mouseDragEndPoint = e.GetPosition(canvas);
                if (mouseDragEndPoint.X < 0)
                    mouseDragEndPoint.X = 0;

                if (mouseDragEndPoint.Y < 0)
                    mouseDragEndPoint.Y = 0;

                // Clamping keeps the rectangle inside the canvas, and so inside the image it
                // covers.
                if (mouseDragEndPoint.X > canvas.RenderSize.Width)
                    mouseDragEndPoint.X = canvas.RenderSize.Width;

                if (mouseDragEndPoint.Y > canvas.RenderSize.Height)
                    mouseDragEndPoint.Y = canvas.RenderSize.Height;

                // The top-left is the smaller of each coordinate, so dragging in any direction
                // works. A start at (100,40) and end at (60,90) gives x 60, y 40, width 40 and
                // height 50.
                double x = startDrag.X < mouseDragEndPoint.X ? startDrag.X : mouseDragEndPoint.X;
                double y = startDrag.Y < mouseDragEndPoint.Y ? startDrag.Y : mouseDragEndPoint.Y;

                if(rectangle.Visibility == System.Windows.Visibility.Hidden)
                    rectangle.Visibility = System.Windows.Visibility.Visible;

                rectangle.RenderTransform = new TranslateTransform(x, y);

                double width = Math.Abs(mouseDragEndPoint.X - startDrag.X);
                double height = Math.Abs(mouseDragEndPoint.Y - startDrag.Y);
                rectangle.Width = width;
                rectangle.Height = height;

                rectangleX = x;
                rectangleY = y;
            }
        }
    }
}
