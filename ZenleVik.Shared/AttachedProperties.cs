/*
 * Defines an "InputHint" attached string property that, when set to non-blank text on a
 * FrameworkElement, places a single InputHintAdorner on that element's adorner layer. If the
 * element is not yet loaded, this waits for its Loaded event. For a TextBox, each text change
 * re-arranges the adorner so it can show or hide the hint. A null or blank value adds nothing, and
 * the adorner reads the hint text itself each time it arranges.
 */
namespace ZenleVik.Shared
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    public class AttachedProperties
    {
        public static readonly DependencyProperty InputHintProperty =
            DependencyProperty.RegisterAttached(
                "InputHint",
                typeof(string),
                typeof(TextBox),
                new FrameworkPropertyMetadata(OnInputHintChanged));

        public static string GetInputHint(DependencyObject obj)
        {
            return (string)obj.GetValue(InputHintProperty);
        }

        public static void SetInputHint(DependencyObject obj, string value)
        {
            obj.SetValue(InputHintProperty, value);
        }

        public static void OnInputHintChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var element = obj as FrameworkElement;

            // Null or whitespace hints are ignored here; nothing is added or removed for them.
            if (element != null && args.NewValue != null && !string.IsNullOrWhiteSpace(args.NewValue.ToString()))
            {
                if (element.IsLoaded)
                {
                    AddInputHintAdorner(obj, element);
                }
                else
                {
                    // A handler is attached for every qualifying change made before loading and
                    // runs on every Loaded event, so the duplicate check in AddInputHintAdorner is
                    // what keeps this to one adorner.
                    element.Loaded += (object o, RoutedEventArgs e) =>
                    {
                        AddInputHintAdorner(obj, element);
                    };
                }
            }
        }

        private static void AddInputHintAdorner(DependencyObject obj, FrameworkElement element)
        {
            // GetAdornerLayer returns null when no adorner layer exists above the element, and in
            // that case no hint appears.
            var adornerLayer = AdornerLayer.GetAdornerLayer(element);
            if (adornerLayer != null)
            {
                var adorners = adornerLayer.GetAdorners(element);

                // If an InputHintAdorner is already attached, this returns early, so repeated
                // calls never stack hints or TextChanged handlers.
                if (adorners != null && adorners.Length > 0)
                {
                    foreach (var adorner in adornerLayer.GetAdorners(element))
                    {
                        if (adorner is InputHintAdorner)
                        {
                            return;
                        }
                    }
                }

                // obj and element are the same object; the cast to UIElement is what the adorner's
                // base constructor requires.
                var inputHintAdorner = new InputHintAdorner((UIElement)obj);
                adornerLayer.Add(inputHintAdorner);

                var textBox = element as TextBox;

                if (textBox != null)
                {
                    // InvalidateArrange makes InputHintAdorner.ArrangeOverride run again, which is
                    // where the label's visibility is recalculated from the current text.
                    textBox.TextChanged += (object o, TextChangedEventArgs e) =>
                    {
                        inputHintAdorner.InvalidateArrange();
                    };
                }
            }
        }
    }
}
