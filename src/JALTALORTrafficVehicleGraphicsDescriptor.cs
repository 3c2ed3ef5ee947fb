/*
 * Holds the inspector references a traffic vehicle needs for its chassis renderer, minimap icon,
 * dust particles, dip light and animator, and validates them before the base descriptor check.
 * Validation stops at the first missing required reference and stores a message; a missing
 * animator only sets the message and still falls through to the base check. On destruction it
 * destroys the chassis renderer's material instances.
 */
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;

public class JALTALORTrafficVehicleGraphicsDescriptor : BaseDescriptor
{
    [SerializeField] Renderer _chasisRenderer;
    [SerializeField] GameObject _minimapIcon;
    [SerializeField] Transform _minimapIconPivot;
    [SerializeField] ParticleSystem _dustParticleSystems;
    [SerializeField] Transform _dustParticleSystemPivot;
    [SerializeField] Transform _dipLight;
    [SerializeField] Transform _dipLightPivot;
    [SerializeField] Animator _animator;
    MaterialPropertyBlock _materialPropertyBlock;

    #region properties

    public override bool ValidateDescriptor()
    {
        // Checks run in a fixed order, so ValidateMsg reports only the first missing group; each
        // pivot is checked together with its object.
        if (ObjectUtil.IsNull(ChasisRenderer))
        {
            ValidateMsg = "There is no ChasisRenderer attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill";
            return false;
        }

        if (ObjectUtil.IsNull(MinimapIconPivot) || ObjectUtil.IsNull(MinimapIcon))
        {
            ValidateMsg = "There is no MinimapIcon attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill";
            return false;
        }
        if (ObjectUtil.IsNull(DustParticleSystemPivot) || ObjectUtil.IsNull(DustParticleSystem))
        {
            ValidateMsg = "There is no DustParticleSystem attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill";
            return false;
        }
        if (ObjectUtil.IsNull(DipLightPivot) || ObjectUtil.IsNull(DipLight))
        {
            ValidateMsg = "There is no DipLight attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill";
            return false;
        }

        // Unlike the checks above, this one does not return false, so the result comes from the
        // base check.
        if (ObjectUtil.IsNull(VehicleAnimator))
        {
            ValidateMsg = "There is no DipLight attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill";
        }

        return base.ValidateDescriptor();
    }

    public GameObject MinimapIcon
    {
        get
        {
            return _minimapIcon;
        }

        set
        {
            _minimapIcon = value;
        }
    }

    public Renderer ChasisRenderer
    {
        get
        {
            return _chasisRenderer;
        }

        set
        {
            _chasisRenderer = value;
        }
    }
    public Transform DipLight
    {
        get
        {
            return _dipLight;
        }

        set
        {
            _dipLight = value;
        }
    }
    public ParticleSystem DustParticleSystem
    {
        get
        {
            return _dustParticleSystems;
        }

        set
        {
            _dustParticleSystems = value;
        }
    }

    public Animator VehicleAnimator
    {
        get
        {
            return _animator;
        }

        set
        {
            _animator = value;
        }
    }

    public Transform MinimapIconPivot
    {
        get
        {
            return _minimapIconPivot;
        }

        set
        {
            _minimapIconPivot = value;
        }
    }

    public Transform DustParticleSystemPivot
    {
        get
        {
            return _dustParticleSystemPivot;
        }

        set
        {
            _dustParticleSystemPivot = value;
        }
    }

    public Transform DipLightPivot
    {
        get
        {
            return _dipLightPivot;
        }

        set
        {
            _dipLightPivot = value;
        }
    }

    /// <summary>
    /// Set by code in the same assembly or by subclasses; this class never assigns the clones
    /// itself.
    /// </summary>
    public GameObject DipLightClone { get; protected internal set; }

    public ParticleSystem DustParticleClone { get; protected internal set; }

    #endregion

    [SerializeField]
    private void OnDestroy()
    {
        // Reading Renderer.materials gives per-renderer material instances, and destroying them
        // here keeps them from outliving the vehicle.
        for (int i = 0; i < ChasisRenderer.materials.Length; i++)
        {
            Destroy(ChasisRenderer.materials[i]);
        }
    }
}
