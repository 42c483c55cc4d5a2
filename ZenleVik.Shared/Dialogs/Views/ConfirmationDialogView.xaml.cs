/*
 * Window for the confirmation dialog, exported to MEF under the name ConfirmationDialogView, as a
 * Window, and as its own type.
 */
using System.ComponentModel.Composition;
using System.Windows;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Shared.Dialogs.Views
{
    [Export("ConfirmationDialogView", typeof(DialogView))]
    [Export(typeof(Window))]
    [Export]
    public partial class ConfirmationDialogView : DialogView
    {
        public ConfirmationDialogView()
        {
            InitializeComponent();
        }
    }
}
