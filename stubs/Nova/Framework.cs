// Stand-in for the maker's framework basics: list items, singletons and the network helper.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Common.Public.Models
{
    public class KeyAndValue
    {
        public int Key { get; set; }
        public object Value { get; set; }
        public string DispalyName { get; set; }
    }
}

namespace Singleton
{
    public static class NormalSingleton<T> where T : new()
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => new T());

        public static T Instance => instance.Value;
    }
}

namespace Nova.SampleFrameWork.Common
{
    public static class NormalSingleton<T> where T : new()
    {
        public static T Instance => global::Singleton.NormalSingleton<T>.Instance;
    }
}

namespace Nova.SampleFrameWork.Utilities
{
    public static class NetWorkOperUtils
    {
        public static string[] GetIpV4Strs()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString())
                .ToArray();
        }
    }
}
