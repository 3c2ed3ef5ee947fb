/*
 * Base for mirror breakdowns, giving subclasses the injected rearview service they toggle.
 */
using TellaDor.Services;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    public abstract class MirrorBroken : global::VehicleDynamics.Breakdown.Breakdown
    {

        [Inject]
        protected IRearviewService rearviewService;
    }
}
