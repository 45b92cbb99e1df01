/*
 * Opens a zip package and fills a PreciseGrayscaleCoef from up to four named entries: JSON
 * fine-gray coefficients, a JSON gamut pair, raw brightness text and an XML list of selectable
 * gamuts. Each entry is optional. ReadEntry returns null for an absent entry. ReadGamut and
 * ReadPoint turn each XML child into a ColorGamut with four points.
 */
using Commom.Helper;
using Common.ImageQuality.CommonData;
using Common.Public.Models;
using ICSharpCode.SharpZipLib.Zip;
using Nova.DMLayer.Object;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Common.ImageQuality
{
    public static class ImageQualityHelper
    {
        /// <summary>
        /// Returns true whenever it finishes; an unreadable zip, bad JSON or malformed XML throws
        /// instead of returning false.
        /// </summary>
        public static bool LoadImageQualityFile(string path, ref PreciseGrayscaleCoef coef)
        {
            using (ZipFile zip = new ZipFile(path))
            {
                string gray = ReadEntry(zip, "graypath.gray");
                if (gray != null)
                {
                    LEDFineGrayInfo fineGray = JsonHelper.FromJson<LEDFineGrayInfo>(gray);
                    coef.RGrayCoefData = fineGray.RGrayCoeffs;
                    coef.GGrayCoefData = fineGray.GGrayCoeffs;
                    coef.BGrayCoefData = fineGray.BGrayCoeffs;
                    coef.Magnitude = fineGray.Magnitudes;
                }
                string nicc = ReadEntry(zip, "niccpath.nicc");
                if (nicc != null)
                {
                    PreciseGrayscaleCoef gamuts = JsonHelper.FromJson<PreciseGrayscaleCoef>(nicc);
                    coef.LEDColorGamnut = gamuts.LEDColorGamnut;
                    coef.TargetColorGamnut = gamuts.TargetColorGamnut;
                }
                // Unlike the other entries, which leave earlier values untouched when missing,
                // this always overwrites the field, with null when the entry is absent.
                coef.LEDBrightInfo = ReadEntry(zip, "brightpath.bright");
                string config = ReadEntry(zip, "colorgamut2.cfg");
                if (config != null)
                {
                    // Each child of the XML root becomes one entry whose Key is its zero-based
                    // position, so the first child gets Key 0, the key the view model falls back
                    // to; its element name serves as both the display name and the gamut name.
                    coef.ColourGamut_ItemSource = XDocument.Parse(config).Root.Elements()
                        .Select((e, i) => new KeyAndValue { Key = i, DispalyName = e.Name.LocalName, Value = ReadGamut(e) })
                        .ToList();
                }
            }
            return true;
        }

        private static string ReadEntry(ZipFile zip, string name)
        {
            ZipEntry entry = zip.GetEntry(name);
            if (entry == null)
            {
                return null;
            }
            // The reader decodes the entry as UTF-8 and closes the zip input stream when disposed.
            using (StreamReader reader = new StreamReader(zip.GetInputStream(entry), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static ColorGamut ReadGamut(XElement element)
        {
            return new ColorGamut
            {
                Name = element.Name.LocalName,
                RedPoint = ReadPoint(element.Element("RedItem")),
                GreenPoint = ReadPoint(element.Element("GreenItem")),
                BluePoint = ReadPoint(element.Element("BlueItem")),
                WhitePoint = ReadPoint(element.Element("WhiteItem"))
            };
        }

        /// <summary>
        /// item must exist and contain LedCx, LedCy and LedLum, or the call throws; invariant
        /// culture means decimals use a dot, e.g. "0.64".
        /// </summary>
        private static ColorPoint ReadPoint(XElement item)
        {
            return new ColorPoint
            {
                X = double.Parse((string)item.Element("LedCx"), CultureInfo.InvariantCulture),
                Y = double.Parse((string)item.Element("LedCy"), CultureInfo.InvariantCulture),
                Lum = double.Parse((string)item.Element("LedLum"), CultureInfo.InvariantCulture)
            };
        }
    }
}
