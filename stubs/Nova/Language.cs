// Stand-in for the maker's language resources: Lang/<culture> beside the exe, one key=text a line.
using System;
using System.Collections.Generic;
using System.IO;

namespace Language
{
    public static class LanguageHelper
    {
        internal static Dictionary<string, string> Table = new Dictionary<string, string>();

        public static void UpdateLanguage(string from, string to)
        {
            Dictionary<string, string> table = new Dictionary<string, string>();
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang", to);
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int index = line.IndexOf('=');
                    if (index > 0)
                    {
                        table[line.Substring(0, index).Trim()] = line.Substring(index + 1);
                    }
                }
            }
            Table = table;
        }
    }
}

public static class LangStrResource
{
    public static class ModeBase
    {
        public static string GetLangStrEx(string chinese, string key)
        {
            return global::Language.LanguageHelper.Table.TryGetValue(key, out string text) ? text : chinese;
        }
    }
}
