// Stand-in for the maker's NovaButton: a Button that shows its Text.
using System.Windows;
using System.Windows.Controls;

namespace Common.Controls
{
    public class NovaButton : Button
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(NovaButton), new PropertyMetadata("", (d, e) => ((NovaButton)d).Content = e.NewValue));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
