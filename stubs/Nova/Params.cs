// Stand-in for the maker's Common.Params and Frame.CustomCommon.CommonApplication: the tool's settings and start values.
using System;
using System.IO;
using System.Xml.Serialization;

namespace Common.Params
{
    public class ConstValue
    {
        public static ConstValue Instance { get; } = new ConstValue();
        public static ToolConfig ProgramConfig;
        public static string CurLang;

        public bool IsCabinetTool { get; set; }
        public string ControlName { get; set; }
        public bool IsEditing { get; set; }
    }

    public static class ConstPathValue
    {
        public static readonly string APPLICATION_CONFIG_FILE = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "ToolConfig.xml");
    }

    public class ToolConfig
    {
        public string LastLangExtern { get; set; }

        public static bool LoadConfigFile(string path, out ToolConfig config)
        {
            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    config = (ToolConfig)new XmlSerializer(typeof(ToolConfig)).Deserialize(stream);
                }
                return true;
            }
            catch
            {
                config = null;
                return false;
            }
        }
    }
}

namespace Frame.CustomCommon.CommonApplication
{
    public static class ConstValue
    {
        public static bool isLCTStartImage;
        public static bool IsDemoTest;
        public static string DeviceName;
    }
}
