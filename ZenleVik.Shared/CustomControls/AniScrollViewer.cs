/*
 * ScrollViewer's HorizontalOffset is read-only and can't be animated, so this control adds a
 * writable dependency property that a storyboard can animate; each new value is passed on to
 * ScrollToHorizontalOffset.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenleVik.Shared.CustomControls
{
    /// <summary>
    /// A ScrollViewer whose horizontal offset can be animated through CurrentHorizontalOffset.
    /// </summary>
    public class AniScrollViewer : ScrollViewer
    {
        public static readonly DependencyProperty CurrentHorizontalOffsetProperty = DependencyProperty.Register("CurrentHorizontalOffset", typeof(double), typeof(AniScrollViewer), new PropertyMetadata(0.0, OnCurrentHorizontalOffsetChanged));

        public double CurrentHorizontalOffset
        {
            get
            {
                return (double)GetValue(CurrentHorizontalOffsetProperty);
            }
            set
            {
                SetValue(CurrentHorizontalOffsetProperty, value);
            }
        }

        /// <summary>
        /// WPF calls this on each change of the property. Nothing here updates the property when
        /// the user scrolls, so its value can differ from the real offset.
        /// </summary>
        private static void OnCurrentHorizontalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AniScrollViewer)d).ScrollToHorizontalOffset((double)e.NewValue);
        }
    }
}
