/*
 * Drives the vehicle's cargo animation from the fill ratio of the SandContainer on this object.
 * Once the vehicle is ready it picks the SandCargoDescriptor whose type matches Container, sets up
 * the tween on its Cargo state and starts updating; until then Update and the enable handlers do
 * nothing.
 */
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using Zenject;


public class VisualCargoRepresentation : MonoBehaviour {

    public bool invertAnimation;
    public SandCargoDescriptor.VisualContainerType Container;

    IVehicleService                 vehicleService;
                    
    Animator                        cargoAnimator;
    SandContainer                   sandContainer;
    Renderer                        animationMesh;
    
    [SerializeField] AnimationTween animationTween;

    bool initialized;

    [Inject]
    void Initialize(IVehicleService vehicleService, TellaDor.Services.IMiningOperationsService miningOperationsService) {
        this.vehicleService = vehicleService;

        this.vehicleService.SubscribeVehicleReady(OnVehicleServiceReady);
    }

    void OnVehicleServiceReady() {
        sandContainer = GetComponent<SandContainer>();
        
        // First throws InvalidOperationException if no descriptor matches Container.
        var _sandCargoDescriptor =
            vehicleService.MainVehicle
                .GetComponentsInVehicle<SandCargoDescriptor>()
                .First(item => item.ContainerType == Container);

        cargoAnimator = _sandCargoDescriptor.SandAnimator;
        animationMesh = cargoAnimator.GetComponentInChildren<Renderer>();
        
        animationTween.Setup(cargoAnimator, "Cargo");

        cargoAnimator.enabled = true;
        
        initialized = true;
        enabled = true;
    }

    void Update() {
        if (!initialized) {
            return;
        }
        var animPerc = sandContainer.GetCargoRatio;
        // With invertAnimation, a ratio of 0.3 plays to 0.7.
        var perc = invertAnimation ? 1 - animPerc : animPerc;

        animationTween.PlayAnimationTween(perc);
        // The cargo mesh is hidden while tween time is 0.05 or below, so a near-empty load shows
        // nothing.
        animationMesh.gameObject.SetActive(animationTween.TweenTime > 0.05f);

    }


    void OnEnable() {
        if (!initialized) {
            return;
        }

        animationMesh.gameObject.SetActive(true);
    }

    void OnDisable() {
        if (!initialized) {
            return;
        }

        animationMesh.gameObject.SetActive(false);
    }
}
