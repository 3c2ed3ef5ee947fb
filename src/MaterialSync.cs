/*
 * Shares each child MaterialDescriptor's BlockColorElement with remote clients. The owner
 * broadcasts the value for each descriptor index, and the server checks the index and relays it.
 * Each non-owning client builds one MaterialCreator per index, applies the received value and
 * initializes the creator in instructor mode. Once every index has a creator, initialized stops
 * further work on that client.
 */
using System.Collections.Generic;
using System.Linq;
using duCK.Networking;
using TellaDor.Graphics;
using TellaDor.SimulatorModes;
using UnityEngine.Networking;

public class MaterialSync : NetAuthorityBehaviour
{
    public List<MaterialDescriptor> _descriptors = new List<MaterialDescriptor>();
    public Dictionary<int, MaterialCreator> _creators = new Dictionary<int, MaterialCreator>();

    private bool initialized = false;

    protected override void NetUpdate()
    {
        if (initialized)
        {
            return;
        }

        if (ObjectUtil.IsNull(_descriptors) || _descriptors.Count == 0)
        {
            return;
        }

        for (int _index = 0; _index < _descriptors.Count; _index++)
        {
            CmdBroadcast(_index, _descriptors[_index].BlockColorElement);
            MaterialDescriptor _descriptor = _descriptors[_index];
            CmdBroadcast(_index, _descriptor.BlockColorElement);
        }
    }

    [Command(channel = 5)]
    private void CmdBroadcast(int i, int blockColorElement)
    {
        if (!IsDescriptorIndex(i))
        {
            return;
        }
        Rpc(i, blockColorElement);
    }

    [ClientRpc(channel = 5)]
    private void Rpc(int i, int blockColorElement)
    {
        // Skips duplicates and out-of-range indices; for example, with three descriptors, indices
        // 0, 1 and 2 each create one creator, and the third brings the count to 3 and sets
        // initialized.
        if (initialized || hasAuthority || !IsDescriptorIndex(i) || _creators.ContainsKey(i))
        {
            return;
        }
        _creators.Add(i, DescriptorCreators<MaterialDescriptor, MaterialCreator>.CreateWithDescriptor(_descriptors[i]));
        // The received value overwrites the new creator's descriptor before the creator is
        // initialized.
        _creators[i].Descriptor.BlockColorElement = blockColorElement;
        _creators[i].InitializeCreator(Mode.Instructor);
        if (_creators.Count == _descriptors.Count)
        {
            initialized = true;
        }
    }

    private bool IsDescriptorIndex(int i)
    {
        return ObjectUtil.IsNotNull(_descriptors) && i >= 0 && i < _descriptors.Count;
    }

    protected override bool ShouldAddBehaviour()
    {
        // Collects descriptors from this object and its children; the behaviour is added only when
        // at least one is found and the first is non-null.
        _descriptors.AddRange(GetComponentsInChildren<MaterialDescriptor>());
        return ObjectUtil.IsNotNull(_descriptors) && _descriptors.Any() && ObjectUtil.IsNotNull(_descriptors[0]);
    }

    protected override void AddBehaviourToGameObject()
    {
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    private void OnDestroy()
    {
        // Drops the descriptor and creator references when the component is destroyed.
        _descriptors.Clear();
        _descriptors = null;
        _creators.Clear();
        _creators = null;
    }
}
