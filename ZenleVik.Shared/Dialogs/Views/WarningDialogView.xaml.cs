/*
 * Code-behind for the warning dialog window; it only loads its XAML.
 */
using ZenleVik.Shared.Framework;

namespace ZenleVik.Shared.Dialogs.Views
{
    public partial class WarningDialogView : DialogView
    {
        public WarningDialogView()
        {
            InitializeComponent();
        }
    }
}
