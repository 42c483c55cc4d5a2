/*
 * Code-behind for the word setup view; it only builds its XAML-defined content.
 */
using ZenleVik.Shared.Framework;
using System.Windows.Controls;
using System.Windows;

namespace ZenleVik.Alphabet.Views
{
    public partial class SetupWordsView : View
    {
        public SetupWordsView()
        {
            InitializeComponent();
        }
    }
}
