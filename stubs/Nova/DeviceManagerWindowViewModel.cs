// Stand-in for the maker's device manager view model: the Mars server's controllers to check and confirm.
using Singleton;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using SI.MarsProxy.Mars;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Nova.DeviceManager.MVVM
{
    public class EquipmentItem
    {
        public MarsEquipment Equipment { get; set; }
        public bool IsChecked { get; set; }
    }

    public class DeviceManagerWindowViewModel : INotifyPropertyChanged
    {
        public static DeviceManagerWindowViewModel Instance { get; } = new DeviceManagerWindowViewModel();

        private List<EquipmentItem> equipments = new List<EquipmentItem>();

        public DeviceManagerWindowViewModel()
        {
            ConfirmSelectionsCommand = new ConfirmCommand(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event Action DeviceChangeEvent;

        public List<EquipmentItem> Equipments
        {
            get { return equipments; }
            private set
            {
                equipments = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Equipments)));
            }
        }

        public ICommand ConfirmSelectionsCommand { get; }

        public void OnAfterRefreshOrLoad()
        {
            string last = NormalSingleton<SelectedEquipmentManager>.Instance.LastSelectConnectionDevice;
            Equipments = LCTMarsServerProxy.Instance.Equipments
                .Select(r => new EquipmentItem { Equipment = r, IsChecked = r.PortName == last })
                .ToList();
        }

        private void ConfirmSelections()
        {
            SelectedEquipmentManager manager = NormalSingleton<SelectedEquipmentManager>.Instance;
            manager.SelectedEquipmentList.Clear();
            manager.SelectedEquipmentList.AddRange(Equipments.Where(r => r.IsChecked).Select(r => r.Equipment));
            manager.LastSelectConnectionDevice = manager.SelectedEquipmentList.FirstOrDefault()?.PortName ?? "";
            DeviceChangeEvent?.Invoke();
        }

        private class ConfirmCommand : ICommand
        {
            private readonly DeviceManagerWindowViewModel owner;

            public ConfirmCommand(DeviceManagerWindowViewModel owner)
            {
                this.owner = owner;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                owner.ConfirmSelections();
            }
        }
    }
}
