/*
 * Empty collector types; ImageQualityRight_VM routes each result by which subclass is passed in.
 */
namespace ImageQualityEngine.Collection
{
    public abstract class BaseCollect
    {
    }

    public class ColorGamutCollect : BaseCollect
    {
    }

    public class BrightnessCollect : BaseCollect
    {
    }
}
