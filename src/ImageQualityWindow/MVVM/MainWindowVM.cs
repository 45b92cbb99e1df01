/*
 * Holds the main window's collection info, a device-changed flag and the selectable collect rates.
 * When the device manager reports a change, it stores the last connected device as the control
 * name, sets the flag and closes the splash.
 */
using Common.ImageQuality.CommonData;
using Common.Params;
using Common.Public.Models;
using Nova.Base.SplashToWPF;
using Nova.DeviceManager.MVVM;
using SI.ControllerMode;
using Singleton;
using System.Collections.Generic;
using System.Linq;

namespace ImageQualityWindow.MVVM
{
    public class MainWindowVM
    {
        public ImageEngineCollectInfo imageEngineCollectInfo;
        public bool deviceChanged;

        /// <summary>
        /// Keys are list positions, for example 24 gets key 0 and "24Hz". Value holds a double even
        /// for whole rates, since the array is of doubles.
        /// </summary>
        public List<KeyAndValue> CollectHzItems { get; } = new[] { 24, 25, 30, 50, 59.94, 60, 100, 120, 144, 240 }
            .Select((hz, i) => new KeyAndValue() { Key = i, Value = hz, DispalyName = hz + "Hz" })
            .ToList();

        public MainWindowVM()
        {
            DeviceManagerWindowViewModel.Instance.DeviceChangeEvent += () =>
            {
                ConstValue.Instance.ControlName = NormalSingleton<SelectedEquipmentManager>.Instance.LastSelectConnectionDevice;
                deviceChanged = true;
                Splasher.Close();
            };
        }
    }
}
