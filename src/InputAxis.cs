/// <summary>
/// The rearview axes that the rearview service reads: the Rewired action ids of the horizontal and vertical
/// adjustment of the current rearview.
/// </summary>
public static class InputAxis
{
    public const int REARVIEW_X = RewiredActions.Rearviews_HorizontalAdjustment;
    public const int REARVIEW_Y = RewiredActions.Rearviews_VerticalAdjustment;
}
