using UnityEngine;
using AGXUnity;

// This class configure the materias of the objects in scene
public class MaterialPropertiesAGX : ScriptComponent
{

    [Header("Surface Wood Properties")]
    public ShapeMaterial wood;
    public bool fricionWoodEnabled;
    public float roughnessWood;
    public float adhesionForceWood;
    public float adhesionOverlapWood;
    public float viscosityWood;

    [Header("Surface Steel Properties")]
    public ShapeMaterial steel;
    public bool fricionSteelEnabled;
    public float roughnessSteel;
    public float adhesionForceSteel;
    public float adhesionOverlapSteel;
    public float viscositySteel;

    [Header("Surface Box Properties")]
    public ShapeMaterial box;
    public bool fricionBoxEnabled;
    public float roughnessBox;
    public float adhesionForceBox;
    public float adhesionOverlapBox;
    public float viscosityBox;
    public float dampingBox;
    public float densityBox;
    public float youngModulusBox;

    [Header("Surface Ground Properties")]
    public ShapeMaterial ground;
    public bool fricionGroundEnabled;
    public float roughnessGround;
    public float adhesionForceGround;
    public float adhesionOverlapGround;
    public float viscosityGround;

    [Header("Surface Rear-Tire Properties")]
    public ShapeMaterial rearTire;
    public bool fricionRearTireEnabled;
    public float roughnessRearTire;
    public float adhesionForceRearTire;
    public float adhesionOverlapRearTire;
    public float viscosityRearTire;

    [Header("Surface Front-Tire Properties")]
    public ShapeMaterial frontTire;
    public bool fricionFrontTireEnabled;
    public float roughnessFrontTire;
    public float adhesionForceFrontTire;
    public float adhesionOverlapFrontTire;
    public float viscosityFrontTire;

    public bool updateValues;

    private agxSDK.Simulation sim;
    /// <summary>
    /// All six materials must be assigned in the inspector, because each one is dereferenced here.
    /// </summary>
    protected override bool Initialize()
    {
        // Initialized first so each Native material exists before it is configured below.
        wood.GetInitialized<ShapeMaterial>();
        steel.GetInitialized<ShapeMaterial>();
        box.GetInitialized<ShapeMaterial>();
        ground.GetInitialized<ShapeMaterial>();
        rearTire.GetInitialized<ShapeMaterial>();
        frontTire.GetInitialized<ShapeMaterial>();

        sim = wood.GetSimulation();

        // Friction is switched on for all six unconditionally.
        wood.Native.getSurfaceMaterial().setFrictionEnabled(true);
        steel.Native.getSurfaceMaterial().setFrictionEnabled(true);
        box.Native.getSurfaceMaterial().setFrictionEnabled(true);
        ground.Native.getSurfaceMaterial().setFrictionEnabled(true);
        rearTire.Native.getSurfaceMaterial().setFrictionEnabled(true);
        frontTire.Native.getSurfaceMaterial().setFrictionEnabled(true);

        wood.Native.setFrictionType(agx.Material.FrictionType.DIRECT);
        steel.Native.setFrictionType(agx.Material.FrictionType.DIRECT);
        box.Native.setFrictionType(agx.Material.FrictionType.DIRECT);
        ground.Native.setFrictionType(agx.Material.FrictionType.DIRECT);
        rearTire.Native.setFrictionType(agx.Material.FrictionType.DIRECT);
        // The front tire alone uses DIRECT_AND_ORTHOGONAL. Every other material uses DIRECT.
        frontTire.Native.setFrictionType(agx.Material.FrictionType.DIRECT_AND_ORTHOGONAL);


        wood.Native.getSurfaceMaterial().setRoughness(roughnessWood);
        box.Native.getSurfaceMaterial().setRoughness(roughnessBox);
        steel.Native.getSurfaceMaterial().setRoughness(roughnessSteel);
        ground.Native.getSurfaceMaterial().setRoughness(roughnessGround);
        rearTire.Native.getSurfaceMaterial().setRoughness(roughnessRearTire);
        frontTire.Native.getSurfaceMaterial().setRoughness(roughnessFrontTire);

        new agx.IterativeProjectedConeFriction().setSolveType(agx.FrictionModel.SolveType.DIRECT);

        // Only the wood/steel pair gets an explicit contact material. It is created or fetched,
        // then added to the simulation taken from wood.
        agx.ContactMaterial contactMaterial = wood.GetSimulation().getMaterialManager().getOrCreateContactMaterial(wood.Native, steel.Native);
        sim.add(contactMaterial);

        return base.Initialize();
    }

    /// <summary>
    /// Setting updateValues in the inspector reapplies the values once. It is reset first so the
    /// next frame does not repeat. Only roughness and wood/steel viscosity are pushed, and
    /// viscosity is set nowhere else, so it takes effect only after a toggle.
    /// </summary>
    private void Update()
    {
        if (updateValues)
        {
            updateValues = false;

            wood.Native.getSurfaceMaterial().setRoughness(roughnessWood);
            box.Native.getSurfaceMaterial().setRoughness(roughnessBox);
            steel.Native.getSurfaceMaterial().setRoughness(roughnessSteel);
            ground.Native.getSurfaceMaterial().setRoughness(roughnessGround);
            rearTire.Native.getSurfaceMaterial().setRoughness(roughnessRearTire);
            frontTire.Native.getSurfaceMaterial().setRoughness(roughnessFrontTire);

            wood.Native.getSurfaceMaterial().setViscosity(viscosityWood);
            steel.Native.getSurfaceMaterial().setViscosity(viscositySteel);
        }
    }

}
