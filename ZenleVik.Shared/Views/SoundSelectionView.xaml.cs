using ZenleVik.Shared.Framework;

namespace ZenleVik.Shared.Views
{
    public partial class SoundSelectionView : View
    {
        /// <summary>
        /// Code-behind only loads the XAML; the buttons bind by name to SoundSelectionViewModel.
        /// </summary>
        public SoundSelectionView()
        {
            InitializeComponent();
        }
    }
}
