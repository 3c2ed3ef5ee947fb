/*
 * Sends the vertical pivot position of the wheels from the authority to remote clients. The
 * authority keeps broadcasting the first pivot's ObjectPositionY, since initialized is only ever
 * set in Rpc on clients without authority. Remote clients build their own pivot creator and apply
 * the value once, if random positioning is on.
 */
using UnityEngine;
using UnityEngine.Networking;

public class WheelsPivotSync : NetAuthorityBehaviour
{
    private bool _firstFrame = true;
    private bool initialized;
    public WheelsPivotDescriptor _descriptor;
    public WheelPivotCreator _creator;

    protected override void NetUpdate()
    {
        if (initialized) return;
        
        if (ObjectUtil.IsNotNull(_descriptor))
        {
            // _descriptor is assigned by AddBehaviourToGameObject, hence the null check before
            // reading the first pivot.
            CmdBroadcast(_descriptor.TransformPivots[0].ObjectPositionY);
        }
    }

    [Command(channel = 3)]
    private void CmdBroadcast(int currentColor)
    {
        Rpc(currentColor);
    }

    [ClientRpc(channel = 3)]
    private void Rpc(int value)
    {
        if (initialized || hasAuthority) return;
        
        // On the first RPC the client creates its pivot creator in Instructor mode.
        if (_firstFrame)
        {
            _creator = DescriptorCreators<WheelsPivotDescriptor, WheelPivotCreator>.Create(gameObject);
            _creator.InitializeCreator(TellaDor.SimulatorModes.Mode.Instructor);
        }

        // After the first call, a value equal to the client's current one is ignored.
        if (!_firstFrame && _creator.Descriptor.TransformPivots[0].ObjectPositionY == value) return;

        // With random positioning off, nothing is applied; initialized stays false, so later RPCs
        // are compared against the current value.
        if (!_creator.Descriptor.TransformPivots[0].RandomPositionEnable)
        {
            _firstFrame = false;
            return;
        }

        // Writes the received value to every pivot, not only the first, then applies it through
        // SetSettings.
        foreach (var pivot in _creator.Descriptor.TransformPivots)
        {
            pivot.ObjectPositionY = value;
        }
        
        _creator.SetSettings();
        _firstFrame = false;
        initialized = true;
    }

    protected override bool ShouldAddBehaviour()
    {
        // Requires exactly one WheelsPivotDescriptor among the children; _descriptor then takes
        // that single one.
        return GetComponentsInChildren<WheelsPivotDescriptor>().Length == 1;
    }

    protected override void AddBehaviourToGameObject()
    {
        _descriptor = GetComponentsInChildren<WheelsPivotDescriptor>()[0];
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    private void OnDestroy()
    {

    }
}
