/*
 * Spawns a named piece through the vehicle factory in Instantiate. In InitWithDependencies it
 * attaches the piece under the parent returned by the serialized getParent delegate, with local
 * position and rotation reset, so Instantiate has to run first. PhysicParent and GraphicParent
 * read the container stored in InitWithDependencies, so they only work after that call.
 */
using UnityEngine;
using VehicleFactory;

public class PieceInstantiator : BaseUserVehicleBehaviour
{
    [SerializeField] SerializableField piece;
    [SerializeField] GetTransform getParent;

    protected GameObject instantiatePiece;
    private IContainer container;

    public override void Instantiate(Transform parent, VehicleFactory.VehicleFactory vehicleFactory, BaseUserVehicle frontUserVehicle, VehicleFactory.VehicleFactory frontFactory)
    {
	    instantiatePiece = vehicleFactory.InstantiateByPieceName<GameObject>(piece.fieldName);
    }

    public override void InitWithDependencies(IContainer container)
    {
	    this.container = container;

	    // The container is stored before getParent is called, so a getParent bound to PhysicParent
	    // or GraphicParent can already use it.
	    var parentToBe = getParent();
	    TransformUtils.AddChildAndResetItsLocalPositionAndRotation(parentToBe, instantiatePiece.transform);
	}

    public Transform PhysicParent()
    {
	    return container.GetVehicleComponent<VehiclePhysics.VehicleBase>().transform;
    }

    public Transform GraphicParent()
    {
	    return container.GetVehicleComponent<BaseUserVehicle>().Model3D.transform;
    }
}
