using UnityEngine;

/// <summary>
/// The sand that a bucket or a dump body holds. Its SandManipulators (children of it) take sand from the deformable
/// meshes into it and throw it out; the sand unloaded goes to the unload zones under it (CMaterialContainer).
/// </summary>
public class SandContainer : CMaterialContainer {

    [Tooltip("Parte superior de la pala: con el suelo de la pala marca la altura de arena que cabe en ella.")]
    public Transform _shovelTopRerefence;
    [Tooltip("Suelo de la pala: la altura desde la que se mide la arena que hay en ella.")]
    [SerializeField] Transform _shovelFloorReference;

    [System.NonSerialized] public bool isBackArm = false;

    /// <summary>
    /// The container does not work (its manipulators neither) until the vehicle is ready and while it is disabled.
    /// </summary>
    public bool isSleeping {
        get { return !isActiveAndEnabled; }
    }

    void Awake() {
        tCargo = CargoType.SAND;
    }

    public Vector3 ShovelFloor() {
        return _shovelFloorReference.position;
    }

    /// <summary>
    /// Fills the container up to the given percentage (0-100) of the vehicle's cargo capacity.
    /// </summary>
    public override void SetCargoRatio(float cargoRatio) {
        SetCargo(cargoRatio / 100f * _userContainer.MaxCargo);
    }
}
