/*
 * Lists collection statuses; only Normal is defined.
 */
namespace Common.ImageQuality.Enum
{
    public enum CollectStatus
    {
        Normal
    }
}
