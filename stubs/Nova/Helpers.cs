// Stand-in for the maker's Commom.Helper: JSON through Newtonsoft.Json, zip through SharpZipLib.
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Commom.Helper
{
    public static class JsonHelper
    {
        public static string ToJson(object obj, bool indented)
        {
            return JsonConvert.SerializeObject(obj, indented ? Formatting.Indented : Formatting.None);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    public static class ZipUtils
    {
        public static byte[] CompressionData(Dictionary<string, byte[]> files, string password, int level, Encoding nameEncoding)
        {
            ZipStrings.CodePage = nameEncoding.CodePage;
            using (MemoryStream memory = new MemoryStream())
            {
                using (ZipOutputStream zip = new ZipOutputStream(memory))
                {
                    zip.SetLevel(level);
                    if (password != null)
                    {
                        zip.Password = password;
                    }
                    foreach (KeyValuePair<string, byte[]> file in files)
                    {
                        zip.PutNextEntry(new ZipEntry(file.Key));
                        zip.Write(file.Value, 0, file.Value.Length);
                    }
                }
                return memory.ToArray();
            }
        }
    }

    public static class FileHelper
    {
        public static void WriteFileFromBytes(string path, byte[] bytes)
        {
            File.WriteAllBytes(path, bytes);
        }
    }
}
