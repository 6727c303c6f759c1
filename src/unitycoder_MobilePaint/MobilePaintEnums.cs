/*
 * Lists painting draw modes and whether the eraser uses default or background color.
 */
namespace unitycoder_MobilePaint
{
    public enum DrawMode
    {
        Default,
        CustomBrush,
        FloodFill,
        Pattern,
        ShapeLines,
        Eraser,
    }

    public enum EraserMode
    {
        Default,
        BackgroundColor,
    }
}
