/*
 * Subclass of ImageQualityLeft_VM that adds no members, declared in the ImageQualityWindow
 * namespace.
 */
using ImageQualityEngine.MVVM;

namespace ImageQualityWindow.MVVM
{
    public class ImageQualityLeft_VM_exe : ImageQualityLeft_VM
    {
    }
}
