/*
 * Copies a gamut from the Nova.DMLayer extended types into the app's own ColorGamut and ColorPoint
 * types, passing each of the four primaries through one helper; gamut itself must not be null,
 * since it is dereferenced directly.
 */
using Common.ImageQuality.CommonData;
using Nova.DMLayer.Object;

namespace Common.ImageQuality
{
    public static class ColorManagerDataConvert
    {
        public static ColorGamut ConvertGamutExtendToColorGamut(ColorGamutExtend gamut)
        {
            return new ColorGamut
            {
                Name = gamut.Name,
                RedPoint = ConvertPoint(gamut.RedPoint),
                GreenPoint = ConvertPoint(gamut.GreenPoint),
                BluePoint = ConvertPoint(gamut.BluePoint),
                WhitePoint = ConvertPoint(gamut.WhitePoint)
            };
        }

        private static ColorPoint ConvertPoint(ColorPointExtend point)
        {
            // A missing point stays null instead of becoming a zero-filled ColorPoint.
            return point == null ? null : new ColorPoint { X = point.X, Y = point.Y, Lum = point.Lum };
        }
    }
}
