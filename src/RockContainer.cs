/// <summary>
/// The rocks that a bucket or a dump body holds; the rocks unloaded go to the unload zones under it
/// (CMaterialContainer).
/// </summary>
public class RockContainer : CMaterialContainer {

    void Awake() {
        tCargo = CargoType.ROCK;
    }

    /// <summary>
    /// Fills the container up to the given percentage (0-100) of the vehicle's cargo capacity.
    /// </summary>
    public override void SetCargoRatio(float cargoRatio) {
        SetCargo(cargoRatio / 100f * _userContainer.MaxCargo);
    }
}
