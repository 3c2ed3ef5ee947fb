/*
 * Mirrors plate positions to other clients. The authority copy sends, by index, the first-pivot Y
 * value of each child plate descriptor, and the server relays it. Each copy without authority then
 * builds a PlateCreator in Instructor mode, writes the value into all pivots and applies the
 * settings.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.Networking;

public class MultiplePlatesSync : NetAuthorityBehaviour
{
	public List<PlateDescriptor> _descriptors = new List<PlateDescriptor>();

	public Dictionary<int, PlateCreator> _creators = new Dictionary<int, PlateCreator>();

	private bool initialized;

	protected override void NetUpdate()
	{
		// Only the non-authority branch of Rpc sets initialized, so on the authority copy, where
		// this loop runs, sending repeats every tick.
		if (!initialized && ObjectUtil.IsNotNull(_descriptors))
		{
			for (int i = 0; i < _descriptors.Count; i++)
			{
				CmdBroadcast(i, _descriptors[i].TransformPivots[0].ObjectPositionY);
			}
		}
	}

	[Command(channel = 3)]
	private void CmdBroadcast(int i, int currentColor)
	{
		Rpc(i, currentColor);
	}

	[ClientRpc(channel = 3)]
	private void Rpc(int i, int value)
	{
		if (ObjectUtil.IsNull(_descriptors) || i < 0 || i >= _descriptors.Count)
		{
			return;
		}
		if (!initialized && !hasAuthority)
		{
			_creators[i] = DescriptorCreators<PlateDescriptor, PlateCreator>.CreateWithDescriptor(_descriptors[i]);
			_creators[i].InitializeCreator(Mode.Instructor);
			_creators[i].Descriptor.TransformPivots[0].ObjectPositionY = value;
			foreach (VehicleTextureDescriptor.MyList pivot in _creators[i].Descriptor.TransformPivots)
			{
				pivot.ObjectPositionY = value;
			}
			_creators[i].SetSettings();
			// Keys are indices, so a repeated index overwrites its entry: with 3 descriptors, RPCs
			// for 0, 1, 0 leave Count at 2, and the flag is set only once index 2 arrives.
			if (_creators.Count == _descriptors.Count)
			{
				initialized = true;
			}
		}
	}

	protected override bool ShouldAddBehaviour()
	{
		// Needs at least two plate descriptors across this object and its active children.
		return base.GetComponentsInChildren<PlateDescriptor>().Length > 1;
	}

	protected override void AddBehaviourToGameObject()
	{
		_descriptors = Enumerable.ToList(base.GetComponentsInChildren<PlateDescriptor>());
	}

	protected override void DefaultConfiguration()
	{
		sendRate = 1;
	}

	private void OnDestroy()
	{
	}
}
