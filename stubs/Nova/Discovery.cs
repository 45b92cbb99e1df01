// Plain stand-in for the maker's controller discovery and fourth-generation network layer: scans only the named simulated controller.
using Nova.SILayer.FourthGenerationNetworkLayer;
using Singleton;
using SI.ControllerMode.Event;
using SI.ControllerNetworkLayer;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SI.ControllerMode.Event
{
    public enum CustomEventEnum
    {
        MarsControllerScanCompleted
    }

    public interface ICustomEvent
    {
    }
}

namespace SI.ControllerNetworkLayer
{
    public class ControllerDeviceInfo
    {
        public string Ip { get; set; }
        public HwlockMode LockMode { get; set; }
    }
}

namespace Nova.SILayer.FourthGenerationNetworkLayer
{
    public enum HwlockMode
    {
        Normal
    }

    public class XxDeviceInfoManagerService
    {
        public List<ControllerDeviceInfo> DeviceInfoList { get; } = new List<ControllerDeviceInfo>();
    }

    public class XxControllerHwController
    {
        public void SetHwLock(string ip, HwlockMode mode, string password)
        {
            ControllerDeviceInfo info = NormalSingleton<XxDeviceInfoManagerService>.Instance.DeviceInfoList.Find(r => r.Ip == ip);
            if (info != null)
            {
                info.LockMode = mode;
            }
        }
    }

    public class XxControllerScanService
    {
        // No scan keeps running in the stand-in: a scan ends with DoScanLCT's event.
        public void StopScan()
        {
        }
    }
}

namespace SI.ControllerMode.NetWork
{
    public class ReceiverCardScanService
    {
        // The simulated receiving cards are not scanned: there is nothing to stop.
        public void StopScan()
        {
        }
    }
}

namespace Discovery
{
    public class Discovery
    {
        private readonly Dictionary<CustomEventEnum, List<Action<ICustomEvent>>> listeners = new Dictionary<CustomEventEnum, List<Action<ICustomEvent>>>();

        private class CustomEvent : ICustomEvent
        {
        }

        public void AddEventListener(CustomEventEnum type, Action<ICustomEvent> handler)
        {
            lock (listeners)
            {
                if (!listeners.TryGetValue(type, out List<Action<ICustomEvent>> list))
                {
                    listeners[type] = list = new List<Action<ICustomEvent>>();
                }
                list.Add(handler);
            }
        }

        public void RemoveEventListener(CustomEventEnum type, Action<ICustomEvent> handler)
        {
            lock (listeners)
            {
                if (listeners.TryGetValue(type, out List<Action<ICustomEvent>> list))
                {
                    list.Remove(handler);
                }
            }
        }

        public void DoScanLCT(string portName)
        {
            Task.Run(() =>
            {
                List<ControllerDeviceInfo> devices = NormalSingleton<XxDeviceInfoManagerService>.Instance.DeviceInfoList;
                lock (devices)
                {
                    if (!devices.Exists(r => r.Ip == portName))
                    {
                        devices.Add(new ControllerDeviceInfo { Ip = portName });
                    }
                }
                Action<ICustomEvent>[] handlers;
                lock (listeners)
                {
                    handlers = listeners.TryGetValue(CustomEventEnum.MarsControllerScanCompleted, out List<Action<ICustomEvent>> list) ? list.ToArray() : new Action<ICustomEvent>[0];
                }
                foreach (Action<ICustomEvent> handler in handlers)
                {
                    handler(new CustomEvent());
                }
            });
        }
    }
}
