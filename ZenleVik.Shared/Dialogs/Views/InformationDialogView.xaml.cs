/*
 * Code-behind for the information dialog window; it only loads its XAML.
 */
using ZenleVik.Shared.Framework;

namespace ZenleVik.Shared.Dialogs.Views
{
    public partial class InformationDialogView : DialogView
    {
        public InformationDialogView()
        {
            InitializeComponent();
        }
    }
}
