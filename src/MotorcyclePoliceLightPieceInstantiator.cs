/*
 * A piece instantiator that, after its piece is parented, positions handlebar lights using the
 * vehicle's handlebar descriptor and the spawned piece's handlebar elements.
 */
using System;

public class MotorcyclePoliceLightPieceInstantiator : PieceInstantiator
{
    public override void InitWithDependencies(IContainer container)
    {
        // The base call parents the spawned piece before any light positioning runs.
        base.InitWithDependencies(container);
        // Both lookups are passed as delegates rather than results, so PositionHandlebarLights
        // decides when to resolve them.
        Func<HandlebarDescriptor> getHandlebarDescriptor = container.GetVehicleComponent<HandlebarDescriptor>;
        Func<HandlebarElementsDescriptor> getHandlebarElementsDescriptor = instantiatePiece.GetComponent<HandlebarElementsDescriptor>;

        VehicleLightsUtils.PositionHandlebarLights(getHandlebarDescriptor, getHandlebarElementsDescriptor);
    }
}
