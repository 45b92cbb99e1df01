/*
 * Plain data holders for collected image-quality results: a pair of gamuts, per-channel fine-gray
 * coefficient bytes, a brightness value and a list of selectable gamuts. ImageEngineCollectInfo
 * groups them, and ImageQualityRight_VM reads its config list and LED gamut to build the gamut
 * choices. ImageQualityHelper fills LEDFineGrayInfo from JSON and ColorGamut from XML.
 */
using Common.Public.Models;
using System.Collections.Generic;

namespace Common.ImageQuality.CommonData
{
    public class ImageEngineCollectInfo
    {
        public LEDColorGamutInfo ColorGamutInfo { get; set; }
        public LEDFineGrayInfo FineGrayInfo { get; set; }
        public LEDBrightInfo LEDBrightInfo { get; set; }
        public ImageQualityConfig ImageQualityConfig { get; set; }
    }

    public class LEDColorGamutInfo
    {
        public ColorGamut LEDColorGamnut { get; set; }
        public ColorGamut TargetColorGamnut { get; set; }
    }

    public class ColorPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Lum { get; set; }
    }

    public class ColorGamut
    {
        public string Name { get; set; }
        public ColorPoint RedPoint { get; set; }
        public ColorPoint GreenPoint { get; set; }
        public ColorPoint BluePoint { get; set; }
        public ColorPoint WhitePoint { get; set; }
    }

    public class LEDFineGrayInfo
    {
        /// <summary>
        /// ImageQualityHelper copies these arrays straight into PreciseGrayscaleCoef without
        /// checking their lengths or nulls.
        /// </summary>
        public byte[] RGrayCoeffs { get; set; }
        public byte[] GGrayCoeffs { get; set; }
        public byte[] BGrayCoeffs { get; set; }
        public byte[] Magnitudes { get; set; }
    }

    public class LEDBrightInfo
    {
        public double Brightness { get; set; }
    }

    public class ImageQualityConfig
    {
        /// <summary>
        /// Starts as an empty list, so it is null only if a caller assigns null.
        /// </summary>
        public List<KeyAndValue> ColourGamut_ItemSource { get; set; } = new List<KeyAndValue>();
    }
}
