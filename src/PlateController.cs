/*
 * Wraps a plate creator built from a 3D model's PlateDescriptor. Create initializes it in
 * simulation mode, or logs an error when no creator was produced, and the per-frame hooks do
 * nothing.
 */
using TellaDor.SimulatorModes;
using UnityEngine;

public class PlateController : IUserVehicleBehaviourDeprecated
{
	#region Attributes

	private PlateCreator creator;

    #endregion

    #region Methods

    public PlateController(GameObject model3D)
    {
        this.creator = DescriptorCreators<PlateDescriptor, PlateCreator>.Create(model3D);
    }

	public void Create()
	{
		if (ObjectUtil.IsNotNull(this.creator))
		{
			creator.InitializeCreator(Mode.Simulation);
		}
		else
		{
			Debug.LogError("PlateController is null");
		}
	}

	public void OnFixedUpdate()
	{
	}

	public void OnUpdate()
	{
	}

	#endregion
}
