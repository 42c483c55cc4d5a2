/*
 * Code-behind for the test alphabet view, a View whose constructor only loads the XAML through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.Views
{
    /// <summary>
    /// Interaction logic for TestAlphabetView.xaml
    /// </summary>
    public partial class TestAlphabetView : View
    {
        public TestAlphabetView()
        {
            InitializeComponent();
        }
    }
}
