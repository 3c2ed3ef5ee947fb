/*
 * Sets up auxiliary cameras once dependency injection supplies the VR service. Each camera gets
 * its render texture as target when one is set, and its object is active only when the current VR
 * state matches its EnabledInVR flag. Validation fails with just the title header when the camera
 * list is null, and otherwise runs the base null-field check. Editor edits log an error when
 * validation fails.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.VR;
using UnityEngine;
using UnityEngine.Rendering;
using Zenject;

public class AuxCamerasDescriptor : BaseVehicleDescriptor
{
    public List<AuxCameraInfo> AuxCameras;
    
    [Inject]
    private void Init(IGlobalVRService vrService)
    {
        if (vrService.IsServiceReady)
        {
            bool vrActive = vrService.IsVR();
            for (int i = 0; i < AuxCameras.Count; i++)
            {
                var auxRenderTexture = AuxCameras[i].AuxCameraRenderTexture;
                if (auxRenderTexture != null)
                {
                    AuxCameras[i].AuxCamera.targetTexture = auxRenderTexture ;
                }

                // Example: with EnabledInVR false and VR off, false == false activates the camera
                // object; with VR on, the same camera is deactivated.
                AuxCameras[i].AuxCamera.gameObject.SetActive(vrActive == AuxCameras[i].EnabledInVR);
            }
        }
    }
    
    public override bool ValidateDescriptor()
    {
        ValidateMsg = string.Empty;
        string validateTxt = string.Empty;

        if (ObjectUtil.IsNull(AuxCameras))
        {
            ValidateMsg += Title();
            ValidateMsg += validateTxt;

            return false;
        }

        return base.ValidateDescriptor();
    }
    
    private void OnValidate()
    {
        if(!ValidateDescriptor())
            Debug.LogError("Aux Camera Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
    }
}

[Serializable]
public class AuxCameraInfo
{
    public Camera AuxCamera;
    public bool EnabledInVR;

    public RenderTexture AuxCameraRenderTexture;
}
