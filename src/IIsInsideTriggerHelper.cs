/// <summary>
/// Tells whether the user vehicle, or a pallet, is inside a trigger of the Training Manager exercise.
/// </summary>
public interface IIsInsideTriggerHelper
{
    bool IsInsideTrigger(string triggerName, string palletName);
}
