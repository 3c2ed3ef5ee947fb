/*
 * Mirrors cargo part positions. Once per second the authority copy sends each listed descriptor's
 * first-pivot Y value by index, and the server relays it. Copies without authority apply the value
 * through a plate or wheel-pivot creator chosen by the descriptor's type. The list holds the
 * texture descriptors on this object and its children, inactive ones included, except those on
 * objects carrying a CargoDescriptor.
 */
using System.Collections.Generic;
using TellaDor.SimulatorModes;
using UnityEngine.Networking;

public class OptionalCargoSync : NetAuthorityBehaviour
{
	public List<VehicleTextureDescriptor> _descriptors;

	public PlateCreator _plateCreator;

	public WheelPivotCreator _wheelPivotcreator;

	private int initialized;

	protected override void NetUpdate()
	{
		if (_descriptors.Count > 0)
		{
			for (int i = 0; i < _descriptors.Count; i++)
			{
				CmdBroadcast(i, _descriptors[i].TransformPivots[0].ObjectPositionY);
			}
		}
	}

	[Command(channel = 3)]
	private void CmdBroadcast(int index, int currentPos)
	{
		Rpc(index, currentPos);
	}

	[ClientRpc(channel = 3)]
	private void Rpc(int index, int value)
	{
		if (ObjectUtil.IsNull(_descriptors) || index < 0 || index >= _descriptors.Count)
		{
			return;
		}
		// initialized counts handled RPCs, not distinct indices, and applying stops once it equals
		// the list length. Descriptors of neither kind still count.
		if (!hasAuthority && initialized != _descriptors.Count)
		{
			if (_descriptors[index] is PlateDescriptor)
			{
				// Create takes the descriptor's GameObject. The field keeps only the latest
				// creator of each kind.
				_plateCreator = DescriptorCreators<PlateDescriptor, PlateCreator>.Create(_descriptors[index].gameObject);
				_plateCreator.InitializeCreator(Mode.Instructor);
				_plateCreator.Descriptor.TransformPivots[0].ObjectPositionY = value;
				foreach (VehicleTextureDescriptor.MyList pivot in _plateCreator.Descriptor.TransformPivots)
				{
					pivot.ObjectPositionY = value;
				}
				_plateCreator.SetSettings();
			}
			else if (_descriptors[index] is WheelsPivotDescriptor)
			{
				_wheelPivotcreator = DescriptorCreators<WheelsPivotDescriptor, WheelPivotCreator>.Create(_descriptors[index].gameObject);
				_wheelPivotcreator.InitializeCreator(Mode.Instructor);
				_wheelPivotcreator.Descriptor.TransformPivots[0].ObjectPositionY = value;
				foreach (VehicleTextureDescriptor.MyList pivot in _wheelPivotcreator.Descriptor.TransformPivots)
				{
					pivot.ObjectPositionY = value;
				}
				_wheelPivotcreator.SetSettings();
			}
			initialized++;
		}
	}

	protected override bool ShouldAddBehaviour()
	{
		return ObjectUtil.IsNotNull(GetComponentsInChildren<PlateDescriptor>(true)) && ObjectUtil.IsNotNull(GetComponentsInChildren<WheelsPivotDescriptor>(true)) && ObjectUtil.IsNotNull(GetComponent<CargoDescriptor>());
	}

	protected override void AddBehaviourToGameObject()
	{
		_descriptors = new List<VehicleTextureDescriptor>();
		_descriptors.AddRange(GetComponentsInChildren<VehicleTextureDescriptor>(true));
		for (int i = 0; i < _descriptors.Count; i++)
		{
			if (ObjectUtil.IsNotNull(_descriptors[i].GetComponent<CargoDescriptor>()))
			{
				_descriptors.Remove(_descriptors[i]);
				// Stepping back stops the next entry from being skipped: with [cargo, B, C],
				// removing at 0 makes i -1, so the loop rechecks index 0, which is now B.
				i--;
			}
		}
	}

	protected override void DefaultConfiguration()
	{
		sendRate = 1;
	}

	private void OnDestroy()
	{
	}
}
