/*
 * Exposes one settable callback from a float to a bool, named CollectHz.
 */
using System;

namespace Common.ImageQuality.Interface
{
    public interface IImaeQuality
    {
        Func<float, bool> CollectHz { get; set; }
    }
}
