namespace ZenleVik.Shared.Framework
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;    
    using ZenleVik.Shared.Helpers;

    /// <summary>
    /// A base class for a DialogView
    /// </summary>
    public class DialogView : Window
    {
        /// <summary>
        /// Holds the Footer Property which holds a list of Dialog Footer Buttons usually Cancel and OK
        /// </summary>
        public static readonly DependencyProperty FooterProperty = DependencyProperty.Register("Footer", typeof(object), typeof(DialogView), new UIPropertyMetadata(null));

        /// <summary>
        /// Holds the Title Text Property which displays the title text for the View
        /// </summary>
        public static readonly DependencyProperty TitleTextProperty = DependencyProperty.Register("TitleText", typeof(string), typeof(DialogView), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogView" /> class.
        /// </summary>
        public DialogView()
        {
            // AllowsTransparency requires WindowStyle None. Both must be set before the window is
            // shown.
            this.WindowStyle = WindowStyle.None;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.AllowsTransparency = true;            
            // The title bar is looked up in Loaded because the visual tree only exists after
            // loading.
            this.Loaded += this.DialogView_Loaded;
        }

        /// <summary>
        /// Gets or sets the Footer DependencyProperty for this view
        /// </summary>
        public object Footer
        {
            get { return this.GetValue(FooterProperty); }
            set { this.SetValue(FooterProperty, value); }
        }

        /// <summary>
        /// Gets or sets the TitleText for this View
        /// </summary>
        public string TitleText
        {
            get { return (string)this.GetValue(TitleTextProperty); }
            set { this.SetValue(TitleTextProperty, value); }
        }
        
        /// <summary>
        /// Called after the View has Loaded
        /// </summary>        
        /// <param name="sender">the sender</param>
        /// <param name="e">the arguments</param>
        private void DialogView_Loaded(object sender, RoutedEventArgs e)
        {
            // The look-up is by name, so the control must be a Label named TitleBar. Without one,
            // the window cannot be dragged.
            Label titleBar = ControlHelper.FindChild<Label>(this, "TitleBar");
            if (titleBar != null)
            {
                titleBar.MouseLeftButtonDown += this.TitleBar_MouseLeftButtonDown;
            }
        }

        /// <summary>
        /// Handle a drag on the TitleBar for this View
        /// </summary>        
        /// <param name="sender">the sender</param>
        /// <param name="e">the arguments</param>
        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is down, which holds in this handler.
            GetWindow(this).DragMove();
        }
    }
}
