/*
 * Code-behind for the word editing view; it does nothing beyond building its XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ZenleVik.Alphabet.Domain;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.Views
{
    /// <summary>
    /// Interaction logic for EditWordView.xaml
    /// </summary>
    public partial class EditWordView : View
    {
        public EditWordView()
        {
            InitializeComponent();
        }
    }
}
