/*
 * Code-behind whose only work is calling InitializeComponent to build this View's XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.Views
{
    public partial class BalloonGameView : View
    {
        public BalloonGameView()
        {
            InitializeComponent();
        }
    }
}
