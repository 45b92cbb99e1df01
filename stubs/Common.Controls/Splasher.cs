// Stand-in for the maker's splash/wait window: one window at a time that shows a status text.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Nova.Base.SplashToWPF
{
    public class WaitWindow : Window
    {
        public WaitWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Topmost = true;
            TextBlock text = new TextBlock { Margin = new Thickness(24), MinWidth = 200 };
            text.SetBinding(TextBlock.TextProperty, new Binding());
            Content = text;
        }
    }

    public static class Splasher
    {
        private static Window window;
        private static string status;

        public static string Status
        {
            set
            {
                status = value;
                Window current = window;
                current?.Dispatcher.Invoke(() => current.DataContext = value);
            }
        }

        public static void Show(Type windowType)
        {
            Close();
            window = (Window)Activator.CreateInstance(windowType);
            window.DataContext = status;
            window.Show();
        }

        public static void Close()
        {
            Window current = window;
            window = null;
            current?.Dispatcher.Invoke(current.Close);
        }
    }
}
