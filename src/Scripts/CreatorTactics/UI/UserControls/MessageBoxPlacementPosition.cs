/*
 * Nine placements: Center, then the eight edge and corner spots running clockwise from LeftTop.
 */
namespace GALLANIX.UI.UserControls
{
    public enum PlacementPosition
    {
        Center,
        LeftTop,
        CenterTop,
        RightTop,
        RightCenter,
        RightBottom,
        CenterBottom,
        LeftBottom,
        LeftCenter
    }
}
