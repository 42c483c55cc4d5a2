/*
 * A headered content control that lays out one form row with a header width, optional help text, a
 * border visibility switch and its own background property. Its default style is looked up by the
 * FormRow type, so the visual template comes from theme resources. Setting HelpText turns literal
 * backslash-n sequences into real line breaks and keeps ShowHelpText in step, so a template can
 * bind visibility to ShowHelpText instead of testing the text itself.
 */
namespace ZenleVik.Shared
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class FormRow : HeaderedContentControl
    {
        public static readonly DependencyProperty HeaderWidthProperty;
        public static readonly DependencyProperty HelpTextProperty;
        public static readonly DependencyProperty ShowHelpTextProperty;
        public static readonly DependencyProperty BorderVisibilityProperty;
        public static readonly DependencyProperty BackgroundProperty;

        static FormRow()
        {
            // The default header width is 180 device-independent units.
            FormRow.HeaderWidthProperty = DependencyProperty.Register("HeaderWidth", typeof(double), typeof(FormRow), new UIPropertyMetadata(180D));
            FormRow.HelpTextProperty = DependencyProperty.Register("HelpText", typeof(string), typeof(FormRow), new UIPropertyMetadata(string.Empty, FormRow.OnHelpTextPropertyChanged));
            // Hidden is the default because the default HelpText is empty; Hidden still reserves
            // layout space, unlike Collapsed.
            FormRow.ShowHelpTextProperty = DependencyProperty.Register("ShowHelpText", typeof(Visibility), typeof(FormRow), new UIPropertyMetadata(Visibility.Hidden));
            FormRow.BorderVisibilityProperty = DependencyProperty.Register("BorderVisibility", typeof(Visibility), typeof(FormRow), new UIPropertyMetadata(Visibility.Visible));
            // This is a separate "Background" dependency property owned by FormRow, not the one
            // inherited from Control. Its default brush is parsed once from a hex ARGB string and
            // shared by every instance that uses the default.
            FormRow.BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(FormRow), new UIPropertyMetadata(new BrushConverter().ConvertFrom("#FFF5FBED")));

            // Points the default style key at FormRow, so WPF looks for a style keyed by this type
            // instead of the HeaderedContentControl style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FormRow), new FrameworkPropertyMetadata(typeof(FormRow)));
        }

        public double HeaderWidth
        {
            get
            {
                return (double)GetValue(FormRow.HeaderWidthProperty);
            }
            set
            {
                SetValue(FormRow.HeaderWidthProperty, value);
            }
        }

        public string HelpText
        {
            get
            {
                return (string)GetValue(FormRow.HelpTextProperty);
            }
            set
            {
                SetValue(FormRow.HelpTextProperty, value);
            }
        }

        public Visibility ShowHelpText
        {
            get
            {
                return (Visibility)GetValue(FormRow.ShowHelpTextProperty);
            }
            set
            {
                SetValue(FormRow.ShowHelpTextProperty, value);
            }
        }

        public Visibility BorderVisibility
        {
            get
            {
                return (Visibility)GetValue(FormRow.BorderVisibilityProperty);
            }
            set
            {
                SetValue(FormRow.BorderVisibilityProperty, value);
            }
        }

        public Brush Background
        {
            get
            {
                return (Brush)GetValue(FormRow.BackgroundProperty);
            }
            set
            {
                SetValue(FormRow.BackgroundProperty, value);
            }
        }

        /// <summary>
        /// Writing HelpText from inside its own change callback re-enters this method once with the
        /// converted text. That nested pass finds nothing left to replace and sets an equal value,
        /// which raises no further change, so the recursion stops.
        /// </summary>
        protected static void OnHelpTextPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            string helpText = e.NewValue as string;

            if (!string.IsNullOrWhiteSpace(helpText))
            {
                // A two-character backslash-n typed in XAML, such as "First\nSecond", becomes a
                // real newline so the help text shows on two lines.
                helpText = helpText.Replace("\\n", "\n");
                ((FormRow)obj).HelpText = helpText;
            }

            ((FormRow)obj).ShowHelpText = string.IsNullOrWhiteSpace(helpText) ? Visibility.Hidden : Visibility.Visible;
        }
    }
}
