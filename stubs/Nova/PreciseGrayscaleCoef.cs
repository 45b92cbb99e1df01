// Stand-in for the maker's DM-layer data object that an image-quality file is read into.
using Common.Public.Models;
using System.Collections.Generic;

namespace Nova.DMLayer.Object
{
    public class ColorPointExtend
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Lum { get; set; }
    }

    public class ColorGamutExtend
    {
        public string Name { get; set; }
        public ColorPointExtend RedPoint { get; set; }
        public ColorPointExtend GreenPoint { get; set; }
        public ColorPointExtend BluePoint { get; set; }
        public ColorPointExtend WhitePoint { get; set; }
    }

    public class PreciseGrayscaleCoef
    {
        public byte[] RGrayCoefData { get; set; }
        public byte[] GGrayCoefData { get; set; }
        public byte[] BGrayCoefData { get; set; }
        public byte[] Magnitude { get; set; }
        public ColorGamutExtend LEDColorGamnut { get; set; }
        public ColorGamutExtend TargetColorGamnut { get; set; }
        public string LEDBrightInfo { get; set; }
        public List<KeyAndValue> ColourGamut_ItemSource { get; set; } = new List<KeyAndValue>();
    }
}
