// Stand-in for the maker's NovaMessageBox: WPF's own modal message box.
using System.Windows;

namespace Controls.MessageBox
{
    public enum NovaMessageBoxImage
    {
        Information,
        Warning
    }

    public static class NovaMessageBox
    {
        public static void Show(string text, NovaMessageBoxImage image)
        {
            System.Windows.MessageBox.Show(text, "", MessageBoxButton.OK, image == NovaMessageBoxImage.Warning ? MessageBoxImage.Warning : MessageBoxImage.Information);
        }

        public static void ShowError(string text)
        {
            System.Windows.MessageBox.Show(text, "", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
