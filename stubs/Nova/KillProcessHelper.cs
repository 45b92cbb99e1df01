// Plain stand-in for the maker's tray clean-up, which asks the Windows shell to drop dead tray icons: nothing to do here.
namespace Commom.Helper
{
    public static class KillProcessHelper
    {
        public static void RefreshTrayIcon()
        {
        }

        public static void RefreshNotifyIcon()
        {
        }
    }
}
