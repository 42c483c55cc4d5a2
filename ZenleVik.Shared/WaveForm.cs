/*
 * Draws a sound as vertical lines, one for each pair of MinValues and MaxValues entries, spread
 * evenly across the width. It also holds the sound length and a selected stretch in seconds. The
 * two selection properties bind two-way by default, so a change made on the control reaches the
 * bound view model. Only the two value lists cause a redraw.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace ZenleVik.Shared
{
    /// <summary>
    /// Draws a sound's wave form from its minimum and maximum sample values, one pair per point
    /// across the width, and holds the selected stretch in seconds.
    /// </summary>
    public class WaveForm : FrameworkElement
    {
        /// <summary>
        /// Drawing doesn't use this or the selection properties; they are held for binding.
        /// </summary>
        public static readonly DependencyProperty SoundLengthProperty = DependencyProperty.Register("SoundLength", typeof(double), typeof(WaveForm), new PropertyMetadata(0.0));

        public static readonly DependencyProperty StartOfSelectionInSecondsProperty = DependencyProperty.Register("StartOfSelectionInSeconds", typeof(double), typeof(WaveForm), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty EndOfSelectionInSecondsProperty = DependencyProperty.Register("EndOfSelectionInSeconds", typeof(double), typeof(WaveForm), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// AffectsRender redraws when a new list is assigned, but not when an existing list is
        /// changed in place.
        /// </summary>
        public static readonly DependencyProperty MinValuesProperty = DependencyProperty.Register("MinValues", typeof(List<float>), typeof(WaveForm), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MaxValuesProperty = DependencyProperty.Register("MaxValues", typeof(List<float>), typeof(WaveForm), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public double SoundLength
        {
            get { return (double)GetValue(SoundLengthProperty); }
            set { SetValue(SoundLengthProperty, value); }
        }

        public double StartOfSelectionInSeconds
        {
            get { return (double)GetValue(StartOfSelectionInSecondsProperty); }
            set { SetValue(StartOfSelectionInSecondsProperty, value); }
        }

        public double EndOfSelectionInSeconds
        {
            get { return (double)GetValue(EndOfSelectionInSecondsProperty); }
            set { SetValue(EndOfSelectionInSecondsProperty, value); }
        }

        public List<float> MinValues
        {
            get { return (List<float>)GetValue(MinValuesProperty); }
            set { SetValue(MinValuesProperty, value); }
        }

        public List<float> MaxValues
        {
            get { return (List<float>)GetValue(MaxValuesProperty); }
            set { SetValue(MaxValuesProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // A transparent background lets the whole area take mouse input.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));

            var minValues = MinValues;
            var maxValues = MaxValues;
            // This check comes after the background is drawn, so an empty wave form still takes
            // mouse input.
            if (minValues == null || maxValues == null || minValues.Count == 0)
                return;

            // Samples run from -1 to 1 about the middle line.
            var pen = new Pen(Brushes.DarkBlue, 1);
            double middle = RenderSize.Height / 2;
            // Example: width 600 with 300 points gives step 2, so lines at x = 0, 2, … 598; the
            // last line sits one step short of the right edge.
            double step = RenderSize.Width / minValues.Count;
            // If the lists differ in length, only the shorter count is drawn, though step is still
            // based on MinValues.Count.
            for (int i = 0; i < minValues.Count && i < maxValues.Count; i++)
            {
                double x = i * step;
                // A value of 1 maps to the top (y = 0) and -1 to the bottom. For example, a sample
                // of 0.5 at height 100 lands at y = 25.
                drawingContext.DrawLine(pen, new Point(x, middle - maxValues[i] * middle), new Point(x, middle - minValues[i] * middle));
            }
        }
    }
}
