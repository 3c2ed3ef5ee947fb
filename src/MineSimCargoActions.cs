/// <summary>
/// Instructor (PI) cargo actions read by MineSimCargoInput: the Rewired action ids of the cargo weights (0, 25, 50, 75
/// and 100 %).
/// </summary>
public enum MineSimCargoActions
{
    LOW = RewiredActions.Cargo_Weight0,
    TWICE = RewiredActions.Cargo_Weight25,
    MEDIUM = RewiredActions.Cargo_Weight50,
    LOADED = RewiredActions.Cargo_Weight75,
    FULL = RewiredActions.Cargo_Weight100
}
