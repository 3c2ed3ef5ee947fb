/*
 * Extends the camera service with paired PI and PO cameras and a clone-view switch with its own
 * change event. Camera switches apply to either camera or both, as chosen through APPLY_ON_CAMERA.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public interface IAWSPIPOCameraService : IAWSCameraService
    {
        Transform PICamera { get; }
        ILogicCamera PILogicCamera { get; }
        Transform POCamera { get; }
        ILogicCamera POLogicCamera { get; }

        event CloneViewChanged OnCloneViewChanged;

        bool CloneView { get; set; }

        /// <summary>
        /// External and driving camera switches each come in remote and local variants.
        /// </summary>
        void NextRemoteExternalCamera(APPLY_ON_CAMERA applyOnCamera);

        void NextLocalExternalCamera(APPLY_ON_CAMERA applyOnCamera);

        void ChangeToRemoteDrivingCamera(APPLY_ON_CAMERA applyOnCamera);

        void ChangeToLocalDrivingCamera(APPLY_ON_CAMERA applyOnCamera);

        void ActivateFreeCamera(APPLY_ON_CAMERA applyOnCamera, GameObject target);
    }
}
