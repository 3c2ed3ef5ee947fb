/*
 * PlayMaker actions that send BreakdownEvent to their FSM when the vehicle's breakdown controller
 * raises a breakdown (or, in the derived class, a repair) whose Id is in BreakdownsToCheck. The
 * controller is fetched from the main vehicle only when the vehicle service reports it ready, so
 * OnEnter depends on that callback having run first.
 */
using System.Linq;
using HutongGames.PlayMaker;
using Zenject;

using VehicleDynamics;
using VehicleDynamics.Breakdown;
using TellaDor.Logging;
using TellaDor.Services;

public class BreakdownEventStateAction : FsmStateAction
{
    public Id[]             BreakdownsToCheck;
    public FsmEvent         BreakdownEvent;

    protected IVehicleService _vehicleService;
    protected IBreakdownController _breakdownController;


    [Inject]
    void Construct(IVehicleService vehicleService)
    {
        _vehicleService = vehicleService;
        _vehicleService.SubscribeVehicleReady(HandleVehicleReady);
    }

    public override void OnEnter()
    {
        _breakdownController.OnBrokendown += this.HandleBreakdown;
    }

    public override void OnExit()
    {
        _breakdownController.OnBrokendown -= this.HandleBreakdown;
    }

    protected void HandleBreakdown(Breakdown breakdown)
    {
        if (BreakdownsToCheck.Contains(breakdown.Id))
        {
            Fsm.Event(BreakdownEvent);
        }
    }

    private void HandleVehicleReady()
    {
        _breakdownController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IBreakdownController>();
    }
}

public class BreakdownRepairStateAction : BreakdownEventStateAction
{
    public override void OnEnter()
    {
        // There is no base call, so a repair state listens only to OnRepaired and not to
        // breakdowns.
        _breakdownController.OnRepaired += this.HandleBreakdown;
    }

    public override void OnExit()
    {
        _breakdownController.OnRepaired -= this.HandleBreakdown;
    }
}
