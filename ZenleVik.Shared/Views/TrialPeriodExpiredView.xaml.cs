/*
 * Code-behind for the trial-expired dialog view; the constructor only loads the XAML.
 */
using System.Windows.Controls;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Shared.Views
{
    public partial class TrialPeriodExpiredView : DialogView
    {
        public TrialPeriodExpiredView()
        {
            InitializeComponent();
        }
    }
}
