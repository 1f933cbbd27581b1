/*
 * Enumerates four crosshair shapes; declaration order fixes each shape's integer value.
 */
namespace AimTraining
{
    public enum CrosshairStyle
    {
        Cross,
        Dot,
        GappedCross,
        Circle
    }
}
