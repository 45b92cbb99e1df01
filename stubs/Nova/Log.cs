// Stand-in for the maker's Common.Log: one log file a day under Log/<PathEnum>/ beside the exe.
using System;
using System.IO;

namespace Common.Log
{
    public enum ErrLevel
    {
        Info,
        Exception
    }

    public enum PathEnum
    {
        WorkMode
    }

    public class MsgInfo
    {
        public string Caption { get; set; }
        public string Content { get; set; }
        public ErrLevel ErrLevel { get; set; }
        public PathEnum FileNamePath { get; set; }
    }

    public static class LogHelper
    {
        private static readonly object locker = new object();

        public static void WriteLog(MsgInfo msg)
        {
            try
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", msg.FileNamePath.ToString());
                lock (locker)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"),
                        $"{DateTime.Now:HH:mm:ss.fff} [{msg.ErrLevel}] {msg.Caption} {msg.Content}{Environment.NewLine}");
                }
            }
            catch
            {
            }
        }
    }
}
