/*
 * Enumerates five background movement states, including stopped, moving and two collision kinds.
 */
namespace Category_LaiTauVuTru
{
    public enum BackgroundMoveType
    {
        STOP,
        MOVING,
        GUILDING,
        STONE_COLLISION,
        SATELITE_COLLISION,
    }
}
