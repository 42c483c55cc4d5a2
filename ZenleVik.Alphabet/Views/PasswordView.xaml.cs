/*
 * Code-behind for the password dialog, a DialogView whose constructor only loads the XAML through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.Views
{
    /// <summary>
    /// Interaction logic for PasswordView.xaml
    /// </summary>
    public partial class PasswordView : DialogView
    {
        public PasswordView()
        {
            InitializeComponent();
        }
    }
}
