/*
 * Holds switch flags and a selected color index in one process-wide shared instance;
 * ImageQualityRight_VM reads ColorIndex to pick the initial gamut.
 */
namespace Common.ImageQuality.CommonData
{
    public class ON_OFF_State
    {
        public static ON_OFF_State Instance { get; } = new ON_OFF_State();

        public bool IsXbitEN { get; set; }
        public bool IsGrayCoefficientEN { get; set; }
        public bool Bit18Switch { get; set; }
        public byte ColorIndex { get; set; }
    }
}
