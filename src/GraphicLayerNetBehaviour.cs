/*
 * Moves the whole hierarchy to the layer in destinyLayer, but only on instances without authority
 * and only after authorization has come through; the owner keeps its layers.
 */
using duCK.Networking;
using UnityEngine;
using UnityEngine.Networking;

public class GraphicLayerNetBehaviour : NetAuthorityBehaviour
{
    public LayerMask destinyLayer = 1 << 0;

    private LayerMask oldLayer;
    private bool initialized = false;

    private int layerIndex =0 ;

    private void Update()
    {
        if (initialized)
        {
            return;
        }

        if (!authorized)
        {
            return;
        }

        // This is set before the authority check so the owner also stops testing on later frames.
        initialized = true;

        if (hasAuthority)
        {
            return;
        }

        // Converts the mask to the index of its highest set bit: for example, 1 << 5 = 32 shifts
        // five times to give index 5, while a mask of 0 or 1 gives layer 0.
        int _value = destinyLayer.value;
        while (_value > 1)
        {
            _value >>= 1;
            layerIndex++;
        }
        SetLayer(transform);
    }

    private void SetLayer(Transform t)
    {
        t.gameObject.layer = layerIndex;

        foreach (Transform child in t)
        {
            SetLayer(child);
        }
    }

    protected override void AddBehaviourToGameObject()
    {
        
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<VehicleMeshDescriptor>());
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 0;
    }

}
