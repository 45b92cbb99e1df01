// Plain stand-in for the Mars server and its controllers: the controllers are read from Controllers.txt beside the exe.
using Singleton;
using SI.ControllerMode.Enum;
using SI.ControllerMode.Equipment;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SI.ControllerMode.Enum
{
    public enum EquipmentConnectionMode
    {
        NetLocal,
        NetRemote,
        MCSCommonController
    }
}

namespace SI.ControllerMode.Equipment
{
    public class MarsEquipment
    {
        public string PortName { get; set; }
        public EquipmentConnectionMode ConnectionMode { get; set; }
        public bool XBitEN { get; set; }
        public bool GrayCoefficientEN { get; set; }
        public bool Bit18Switch { get; set; }
        public byte ColorGamutIndex { get; set; }
        public Tuple<byte[], byte[], byte[]> GrayCoefficient { get; set; }
        public byte[] GrayMagnitude { get; set; }
        public bool Solidified { get; set; }
    }
}

namespace SI.ControllerMode
{
    public class SelectedEquipmentManager
    {
        public List<MarsEquipment> SelectedEquipmentList { get; } = new List<MarsEquipment>();
        public string LastSelectConnectionDevice { get; set; }
        public EquipmentConnectionMode SelectedEquipmentConnectionMode => SelectedEquipmentList.FirstOrDefault()?.ConnectionMode ?? EquipmentConnectionMode.NetLocal;

        internal static MarsEquipment Current => NormalSingleton<SelectedEquipmentManager>.Instance.SelectedEquipmentList.FirstOrDefault();
    }
}

namespace SI.MarsProxy.Mars
{
    public class LCTMarsServerProxy
    {
        public static LCTMarsServerProxy Instance { get; } = new LCTMarsServerProxy();

        public List<MarsEquipment> Equipments { get; private set; } = new List<MarsEquipment>();

        public void ResetProxy()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Controllers.txt");
            Equipments = File.ReadAllLines(path)
                .Select(line => line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(parts => parts.Length > 0)
                .Select(parts => new MarsEquipment
                {
                    PortName = parts[0],
                    ConnectionMode = parts.Length > 1 ? (EquipmentConnectionMode)System.Enum.Parse(typeof(EquipmentConnectionMode), parts[1]) : EquipmentConnectionMode.NetLocal
                })
                .ToList();
        }

        public void CloseServer()
        {
            Equipments = new List<MarsEquipment>();
        }
    }
}
