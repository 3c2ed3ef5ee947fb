/// <summary>
/// A behaviour of a user vehicle of the older kind (plates, colour masks, the animation of forks and machinery),
/// updated every frame and every physics step by whoever holds it.
/// </summary>
public interface IUserVehicleBehaviourDeprecated
{
    /// <summary>
    /// Called every frame, while OnFixedUpdate is called every physics step.
    /// </summary>
    void OnUpdate();

    void OnFixedUpdate();
}
