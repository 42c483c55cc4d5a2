using ZenleVik.Shared.Framework;

namespace ZenleVik.Shared.Views
{
    public partial class SelectImageView : View
    {
        /// <summary>
        /// Code-behind only loads the XAML; the buttons bind by name to SelectImageViewModel.
        /// </summary>
        public SelectImageView()
        {
            InitializeComponent();
        }
    }
}
