/*
 * Tests the image-quality file round trip and the luminance check. A zip with four entries is
 * written to a temp file and loaded back. Those entries are the gamut info and brightness as JSON,
 * the fine gray data as indented JSON, and a colorgamut2.cfg XML of two named gamuts. The test
 * expects the gray arrays, both gamuts, the brightness and one list item per XML gamut in file
 * order. A file that is not a zip must throw, and a zero, negative or NaN luminance in a gamut
 * point or in the brightness must make the check fail.
 */
using Commom.Helper;
using Common.ImageQuality;
using Common.ImageQuality.CommonData;
using Nova.DMLayer.Object;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace ImageQuality.Tests
{
    public class ImageQualityFileTests
    {
        /// <summary>
        /// All four points share one luminance, so Gamut("LED", 120) gives Lum 120 at red, green,
        /// blue and white.
        /// </summary>
        private static ColorGamut Gamut(string name, double lum)
        {
            ColorPoint Point(double x, double y) => new ColorPoint { X = x, Y = y, Lum = lum };
            return new ColorGamut { Name = name, RedPoint = Point(0.68, 0.32), GreenPoint = Point(0.265, 0.69), BluePoint = Point(0.15, 0.06), WhitePoint = Point(0.3127, 0.329) };
        }

        // colorgamut2.cfg as btnExport_Click writes it
        private static string GamutXml(ColorGamut gamut)
        {
            // Values are rounded to four places and formatted invariantly, so 0.3127 is written as
            // 0.3127 on any culture. No test value has more than four places, so the loaded
            // numbers can be compared exactly.
            string Item(string color, ColorPoint p) => FormattableString.Invariant(
                $"<{color}Item>\r\n<LedColor>{color}Led</LedColor>\r\n<LedLum>{Math.Round(p.Lum, 4)}</LedLum>\r\n<LedCx>{Math.Round(p.X, 4)}</LedCx>\r\n<LedCy>{Math.Round(p.Y, 4)}</LedCy>\r\n</{color}Item>\r\n");
            // The gamut's name becomes the element name, for example <BT.2020>, with items in red,
            // green, blue, white order.
            return $"<{gamut.Name}>\r\n" + Item("Red", gamut.RedPoint) + Item("Green", gamut.GreenPoint) + Item("Blue", gamut.BluePoint) + Item("White", gamut.WhitePoint) + $"</{gamut.Name}>\r\n";
        }

        /// <summary>
        /// Every luminance here is positive and finite: LED points 120, target points 100,
        /// brightness 800.
        /// </summary>
        private static ImageEngineCollectInfo LegalInfo()
        {
            return new ImageEngineCollectInfo
            {
                ColorGamutInfo = new LEDColorGamutInfo { LEDColorGamnut = Gamut("LED", 120), TargetColorGamnut = Gamut("DCI-P3", 100) },
                LEDBrightInfo = new LEDBrightInfo { Brightness = 800 }
            };
        }

        [Fact]
        public void ExportedFileLoadsBack()
        {
            ImageEngineCollectInfo info = LegalInfo();
            // Fine gray data is added only here, so the luminance tests built on LegalInfo do not
            // carry it.
            info.FineGrayInfo = new LEDFineGrayInfo { RGrayCoeffs = new byte[] { 1, 2 }, GGrayCoeffs = new byte[] { 3, 4 }, BGrayCoeffs = new byte[] { 5, 6 }, Magnitudes = new byte[] { 7, 8, 9 } };
            // The XML gamuts (lum 120 and 95.5) differ from the JSON ones. The XML gamuts are
            // checked only through ColourGamut_ItemSource, while the loaded LED and target gamuts
            // are compared with the JSON gamut info.
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>
            {
                ["niccpath.nicc"] = Encoding.UTF8.GetBytes(JsonHelper.ToJson(info.ColorGamutInfo, false)),
                ["graypath.gray"] = Encoding.UTF8.GetBytes(JsonHelper.ToJson(info.FineGrayInfo, true)),
                ["colorgamut2.cfg"] = Encoding.UTF8.GetBytes("<ColorGamutInfo>\r\n" + GamutXml(Gamut("原始色域", 120)) + GamutXml(Gamut("BT.2020", 95.5)) + "</ColorGamutInfo>"),
                ["brightpath.bright"] = Encoding.UTF8.GetBytes(JsonHelper.ToJson(info.LEDBrightInfo, false))
            };
            string path = Path.GetTempFileName();
            // The archive has no password and uses compression level 0.
            FileHelper.WriteFileFromBytes(path, ZipUtils.CompressionData(files, null, 0, Encoding.UTF8));

            PreciseGrayscaleCoef coef = new PreciseGrayscaleCoef();
            // coef is passed by ref and must come back filled, with the call returning true.
            Assert.True(ImageQualityHelper.LoadImageQualityFile(path, ref coef));

            Assert.Equal(new byte[] { 1, 2 }, coef.RGrayCoefData);
            Assert.Equal(new byte[] { 3, 4 }, coef.GGrayCoefData);
            Assert.Equal(new byte[] { 5, 6 }, coef.BGrayCoefData);
            Assert.Equal(new byte[] { 7, 8, 9 }, coef.Magnitude);
            // With strict set, extra members on the actual side also fail. The extended gamut is
            // therefore converted back to ColorGamut so both sides share one shape.
            Assert.Equivalent(info.ColorGamutInfo.LEDColorGamnut, ColorManagerDataConvert.ConvertGamutExtendToColorGamut(coef.LEDColorGamnut), true);
            Assert.Equivalent(info.ColorGamutInfo.TargetColorGamnut, ColorManagerDataConvert.ConvertGamutExtendToColorGamut(coef.TargetColorGamnut), true);
            // The brightness stays JSON text in coef and is parsed only here.
            Assert.Equal(800, JsonHelper.FromJson<LEDBrightInfo>(coef.LEDBrightInfo).Brightness);
            // Keys count from 0 in file order, so the first XML gamut gets key 0.
            Assert.Equal(new[] { 0, 1 }, coef.ColourGamut_ItemSource.ConvertAll(g => g.Key));
            Assert.Equal(new[] { "原始色域", "BT.2020" }, coef.ColourGamut_ItemSource.ConvertAll(g => g.DispalyName));
            // The second item's values are the numbers GamutXml wrote for BT.2020: white lum 95.5,
            // white x 0.3127 and blue y 0.06.
            ColorGamut second = (ColorGamut)coef.ColourGamut_ItemSource[1].Value;
            Assert.Equal(95.5, second.WhitePoint.Lum);
            Assert.Equal(0.3127, second.WhitePoint.X);
            Assert.Equal(0.06, second.BluePoint.Y);
        }

        [Fact]
        public void FileThatIsNotAZipThrows()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "not a zip");
            PreciseGrayscaleCoef coef = new PreciseGrayscaleCoef();
            // Any exception type passes; the loader must only not return normally.
            Assert.ThrowsAny<Exception>(() => ImageQualityHelper.LoadImageQualityFile(path, ref coef));
        }

        [Fact]
        public void LegalLuminancesPass()
        {
            Assert.True(ImageQualityValueHelper.ImageLuminanceLegal(LegalInfo()));
        }

        /// <summary>
        /// Each value fails the check: 0 and -1 are not positive, and NaN compares false with 0.
        /// </summary>
        [Theory]
        [InlineData(0.0)]
        [InlineData(-1.0)]
        [InlineData(double.NaN)]
        public void IllegalLuminanceFails(double lum)
        {
            ImageEngineCollectInfo inGamut = LegalInfo();
            // Spoiling one point among the eight gamut points is enough to fail.
            inGamut.ColorGamutInfo.TargetColorGamnut.GreenPoint.Lum = lum;
            ImageEngineCollectInfo inBrightness = LegalInfo();
            // Here only the brightness is bad while both gamuts stay legal.
            inBrightness.LEDBrightInfo.Brightness = lum;

            Assert.False(ImageQualityValueHelper.ImageLuminanceLegal(inGamut));
            Assert.False(ImageQualityValueHelper.ImageLuminanceLegal(inBrightness));
        }
    }
}
