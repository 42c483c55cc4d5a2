/*
 * Code-behind that only loads the view's XAML through InitializeComponent.
 */
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.Views
{
    public partial class AboutView : View
    {
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
