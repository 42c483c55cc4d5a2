using System.Windows;
using System.Windows.Input;

namespace ZenleVik.Alphabet.Views
{
	public partial class AppView
    {
        public AppView()
        {
            InitializeComponent();

            // Need to disable the right mouse button for the app as otherwise clicking on the button repeatedly will cause the 'tap and hold' menu to
            // pop up
            PreviewMouseRightButtonDown += AppView_PreviewMouseRightButtonUpAndDown;
            PreviewMouseRightButtonUp += AppView_PreviewMouseRightButtonUpAndDown;
        }

	    /// <summary>
	    /// Marking both right-button events handled in the preview phase stops them before any
	    /// child control sees them.
	    /// </summary>
	    private void AppView_PreviewMouseRightButtonUpAndDown(object sender, MouseButtonEventArgs e)
	    {
	        e.Handled = true;
	    }
	}
}
