/*
 * Mirrors wheel-pivot positions to other clients. The authority copy sends, by index, the
 * first-pivot Y value of each child wheel-pivot descriptor, and the server relays it. Each copy
 * without authority builds a WheelPivotCreator in Instructor mode, writes the value into every
 * pivot and applies the settings.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.Networking;

public class MultipleWheelsPivotSync : NetAuthorityBehaviour
{
	public List<WheelsPivotDescriptor> _descriptors = new List<WheelsPivotDescriptor>();

	public Dictionary<int, WheelPivotCreator> _creators = new Dictionary<int, WheelPivotCreator>();

	private bool initialized;

	protected override void NetUpdate()
	{
		// The Count check skips an empty list. On the authority copy initialized stays false, so
		// sending repeats every tick.
		if (!initialized && ObjectUtil.IsNotNull(_descriptors) && _descriptors.Count != 0)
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
			_creators[i] = DescriptorCreators<WheelsPivotDescriptor, WheelPivotCreator>.CreateWithDescriptor(_descriptors[i]);
			_creators[i].InitializeCreator(Mode.Instructor);
			foreach (VehicleTextureDescriptor.MyList pivot in _creators[i].Descriptor.TransformPivots)
			{
				pivot.ObjectPositionY = value;
			}
			_creators[i].SetSettings();
			// A repeated index only overwrites its creator, so applying stops only after every
			// index from 0 to Count-1 has arrived at least once.
			if (_creators.Count == _descriptors.Count)
			{
				initialized = true;
			}
		}
	}

	protected override bool ShouldAddBehaviour()
	{
		// Needs at least two wheel-pivot descriptors across this object and its active children.
		return base.GetComponentsInChildren<WheelsPivotDescriptor>().Length > 1;
	}

	protected override void AddBehaviourToGameObject()
	{
		_descriptors = Enumerable.ToList(base.GetComponentsInChildren<WheelsPivotDescriptor>());
	}

	protected override void DefaultConfiguration()
	{
		sendRate = 1;
	}

	private void OnDestroy()
	{
	}
}
