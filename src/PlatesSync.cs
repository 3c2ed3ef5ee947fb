/*
 * Passes the plate height value from the sending side to the other clients. NetUpdate sends the
 * first pivot's ObjectPositionY for as long as initialized is false. Each receiving client builds
 * its own PlateCreator in Instructor mode and applies the value.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlatesSync : NetAuthorityBehaviour 
{
    private bool _firstFrame = true;
    bool initialized;

    public PlateDescriptor _descriptor;
    public PlateCreator _creator;

    protected override void NetUpdate()
    {
        if (initialized)
            return;

        if (ObjectUtil.IsNotNull (_descriptor)) {
            CallCommand (nameof (CmdBroadcast), _descriptor.TransformPivots [0].ObjectPositionY);
        }
    }

    [Command(channel = 3)]
    void CmdBroadcast(int currentColor)
    {
        CallRpc (nameof (Rpc), currentColor);
    }

    [ClientRpc(channel = 3)]
    void Rpc(int value)
    {
        if (initialized)
            return;

        if(hasAuthority)
            return;

        // The first call builds the creator; later calls reuse it and ignore a value equal to the
        // one already stored.
        if (_firstFrame) {
            _creator = DescriptorCreators<PlateDescriptor, PlateCreator>.Create (gameObject);
            _creator.InitializeCreator (TellaDor.SimulatorModes.Mode.Instructor);
        }

        if (!_firstFrame && _creator.Descriptor.TransformPivots [0].ObjectPositionY == value) {
            return;
        }

        _creator.Descriptor.TransformPivots [0].ObjectPositionY = value;

        // Without random positioning only pivot 0 is set and initialized stays false, so new
        // values keep being applied: 3 followed by 5 leaves pivot 0 at 5.
        if (!_creator.Descriptor.TransformPivots [0].RandomPositionEnable) {
            _firstFrame = false;
            return;
        }

        foreach (VehicleTextureDescriptor.MyList list in _creator.Descriptor.TransformPivots) {
            list.ObjectPositionY = value;
        }

        _creator.SetSettings ();
        _firstFrame = false;
        initialized = true;
    }

    protected override bool ShouldAddBehaviour()
    {
        // Exactly one descriptor, counting this object, so index 0 in AddBehaviourToGameObject is
        // that one.
        return GetComponentsInChildren<PlateDescriptor> ().Length == 1;
    }

    protected override void AddBehaviourToGameObject()
    {
        _descriptor = transform.GetComponentsInChildren<PlateDescriptor>()[0];
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    void OnDestroy()
    {
        
    }
}
