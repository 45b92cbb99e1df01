/*
 * Checks that every luminance in the collected info is finite and positive. That covers all four
 * points of each colour gamut present and the LED brightness if set; a missing gamut or missing
 * brightness passes.
 */
using Common.ImageQuality.CommonData;
using System.Linq;

namespace Common.ImageQuality
{
    public static class ImageQualityValueHelper
    {
        public static bool ImageLuminanceLegal(ImageEngineCollectInfo info)
        {
            ColorGamut[] gamuts = new[] { info.ColorGamutInfo?.LEDColorGamnut, info.ColorGamutInfo?.TargetColorGamnut };
            bool gamutsLegal = gamuts.Where(g => g != null)
                .SelectMany(g => new[] { g.RedPoint, g.GreenPoint, g.BluePoint, g.WhitePoint })
                .All(p => IsLegal(p?.Lum));
            return gamutsLegal && (info.LEDBrightInfo == null || IsLegal(info.LEDBrightInfo.Brightness));
        }

        /// <summary>
        /// A null value (a missing point), zero, a negative and NaN all fail the lifted comparison,
        /// and positive infinity is excluded separately.
        /// </summary>
        private static bool IsLegal(double? lum)
        {
            return lum > 0 && !double.IsInfinity(lum.Value);
        }
    }
}
