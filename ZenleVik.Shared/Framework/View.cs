/*
 * A UserControl base for views that adds a bindable Title dependency property, empty by default,
 * for screens that show a title.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenleVik.Shared.Framework
{
    public class View : UserControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(View), new UIPropertyMetadata(string.Empty));
        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        
    }
}
