using ZenleVik.Shared.Framework;

namespace ZenleVik.Shared.Views
{
    public partial class SoundRecorderView : DialogView
    {
        /// <summary>
        /// Code-behind only loads the XAML; the buttons bind by name to SoundRecorderViewModel.
        /// </summary>
        public SoundRecorderView()
        {
            InitializeComponent();
        }
    }
}
