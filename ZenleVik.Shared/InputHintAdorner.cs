/*
 * Adorner that overlays one Label, its only visual child, on the adorned element to show the
 * element's InputHint text. All updates happen during arrange. The label is hidden when the
 * adorned TextBox has non-blank text, and it always shows for any other element type. The label
 * ignores hit testing, so clicks reach the element beneath. It picks up an "InputHintStyle"
 * resource when one can be found.
 */
namespace ZenleVik.Shared
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    public class InputHintAdorner : Adorner
    {
        private VisualCollection visualCollection;
        private Label label = new Label();

        public InputHintAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            // Parenting the label through a VisualCollection makes it a visual child;
            // VisualChildrenCount and GetVisualChild expose it to WPF for rendering.
            this.visualCollection = new VisualCollection(this);
            this.visualCollection.Add(label);
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return this.visualCollection.Count;
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Content and visibility are refreshed here rather than through bindings, so they
            // update only when something calls InvalidateArrange, such as the TextChanged handler
            // in AttachedProperties.
            var adornedElement = this.AdornedElement as TextBox;
            if (adornedElement != null && !string.IsNullOrWhiteSpace(adornedElement.Text))
            {
                label.Visibility = Visibility.Hidden;
            }
            else
            {
                label.Visibility = Visibility.Visible;
            }

            label.Width = this.AdornedElement.DesiredSize.Width;
            label.Height = this.AdornedElement.DesiredSize.Height;
            label.Background = Brushes.Transparent;
            label.Content = this.AdornedElement.GetValue(AttachedProperties.InputHintProperty);
            label.Arrange(new Rect(finalSize));
            label.IsHitTestVisible = false;

            // The style is applied after the local values above. Those local values outrank style
            // setters, so the style cannot override width, height, background, content or
            // visibility.
            var style = this.TryFindResource("InputHintStyle");

            if (style != null && style is Style)
            {
                label.Style = (Style)style;
            }

            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return this.visualCollection[index];
        }
    }
}
