/// <summary>
/// The rearview buttons that the rearview service reads: the Rewired action ids of the next rearview
/// configuration, the random mirror regulation (check mirrors) and its check (check mirrors completed).
/// </summary>
public static class InputButton
{
    public const int REARVIEW_LIST_NEXT = RewiredActions.Vehicle_ChangeRearview;
    public const int CHECK_MIRRORS = RewiredActions.Rearviews_RandomMirrorRegulation;
    public const int CHECK_MIRRORS_COMPLETED = RewiredActions.Rearviews_CheckMirrorRegulation;
}
