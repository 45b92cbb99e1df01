// Plain stand-in for the controller, receiving-card and CA-410 commands: each acts on the first selected simulated controller.
using ProtocalLibComomon;
using SI.ControllerMode;
using SI.ControllerMode.Equipment;
using System;

namespace ProtocalLibComomon
{
    public enum PackageResult : uint
    {
        Success,
        Failed
    }
}

namespace ImageQuality
{
    public class ImageQualityCommon
    {
        public static ImageQualityCommon Instance { get; } = new ImageQualityCommon();

        public ImageQualityCommand ImageQualityCommand { get; } = new ImageQualityCommand();
    }

    public class ImageQualityCommand
    {
        public Tuple<PackageResult, bool> GetScannerXBitEN()
        {
            return Read(r => r.XBitEN);
        }

        public Tuple<PackageResult, bool> GetGrayCoefficientEN()
        {
            return Read(r => r.GrayCoefficientEN);
        }

        public Tuple<PackageResult, bool> Read18bitSwitc()
        {
            return Read(r => r.Bit18Switch);
        }

        public Tuple<bool, byte[]> ReadColorGamutIndex()
        {
            MarsEquipment equipment = SelectedEquipmentManager.Current;
            return equipment == null ? Tuple.Create(false, new byte[0]) : Tuple.Create(true, new[] { equipment.ColorGamutIndex });
        }

        public uint UpLoadGrayCoefficient(Tuple<byte[], byte[], byte[]> coefficients)
        {
            return Write(r => r.GrayCoefficient = coefficients);
        }

        public uint UpLoadGrayMagnitude(byte[] magnitudes)
        {
            return Write(r => r.GrayMagnitude = magnitudes);
        }

        private static Tuple<PackageResult, bool> Read(Func<MarsEquipment, bool> value)
        {
            MarsEquipment equipment = SelectedEquipmentManager.Current;
            return equipment == null ? Tuple.Create(PackageResult.Failed, false) : Tuple.Create(PackageResult.Success, value(equipment));
        }

        internal static uint Write(Action<MarsEquipment> change)
        {
            MarsEquipment equipment = SelectedEquipmentManager.Current;
            if (equipment == null)
            {
                return (uint)PackageResult.Failed;
            }
            change(equipment);
            return (uint)PackageResult.Success;
        }
    }
}

namespace ScanBoardAccessor
{
    public class SendScanBoardParameters
    {
        public static SendScanBoardParameters Instance { get; } = new SendScanBoardParameters();

        public ScanBoardParam Param { get; } = new ScanBoardParam();
    }

    public class ScanBoardParam
    {
        public uint SolidParam(bool toAll, object target, bool isAsync, byte[] extra = null)
        {
            return global::ImageQuality.ImageQualityCommand.Write(r => r.Solidified = true);
        }
    }
}

namespace Nova.PDLayer.Plugins.ChipCommon.Helper
{
    public class ConstFunctionList
    {
        public static ConstFunctionList Instance { get; } = new ConstFunctionList();

        public bool FineGrayScale3 => true;
    }
}

namespace CA410
{
    public class LightGunCommon
    {
        public static LightGunCommon Instance { get; } = new LightGunCommon();

        public float SyncHz { get; private set; }

        public bool SwitchHz(float hz)
        {
            SyncHz = hz;
            return true;
        }
    }
}
