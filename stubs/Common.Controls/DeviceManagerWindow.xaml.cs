// Stand-in for the maker's device list window: check the simulated controllers, refresh the list, confirm.
using Nova.DeviceManager.MVVM;
using SI.MarsProxy.Mars;
using System.Windows;

namespace Nova.DeviceManager
{
    public partial class DeviceManagerWindow : Window
    {
        private static DeviceManagerWindow instance;

        public static DeviceManagerWindow Instance => instance ?? (instance = new DeviceManagerWindow());

        private DeviceManagerWindow()
        {
            InitializeComponent();
            DataContext = DeviceManagerWindowViewModel.Instance;
            DeviceManagerWindowViewModel.Instance.OnAfterRefreshOrLoad();
            Closing += (s, e) =>
            {
                e.Cancel = true;
                Hide();
            };
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            LCTMarsServerProxy.Instance.ResetProxy();
            DeviceManagerWindowViewModel.Instance.OnAfterRefreshOrLoad();
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            DeviceManagerWindowViewModel.Instance.ConfirmSelectionsCommand.Execute(null);
            Hide();
        }
    }
}
