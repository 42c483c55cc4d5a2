/*
 * Code-behind for the start-trial dialog view; its constructor only loads the XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Shared.Views
{
    public partial class StartTrialPeriodView : DialogView
    {
        public StartTrialPeriodView()
        {
            InitializeComponent();
        }
    }
}
