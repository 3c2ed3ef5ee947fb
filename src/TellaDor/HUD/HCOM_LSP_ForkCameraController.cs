/*
 * Fills the fork camera frames with each auxiliary camera's render texture, matched by index, and
 * shows the fork tilt as text.
 */
using DataDrivenDevices;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_LSP_ForkCameraController : GenericPanelHandler
    {
        private HDES_LSP_ForkCameraInfo _descForkCameraController;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descForkCameraController = GetComponent<HDES_LSP_ForkCameraInfo>();
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        /// <summary>
        /// ForkFramesImages must have at least as many entries as AuxCameras has cameras with a
        /// render texture; a camera without one leaves that frame's image unchanged.
        /// </summary>
        protected override void SetInitialValues()
        {
            AuxCamerasDescriptor auxCamerasDescriptor = vehicleService.MainVehicle.GetComponentInVehicle<AuxCamerasDescriptor>();

            for (int i = 0; i < auxCamerasDescriptor.AuxCameras.Count; i++)
            {
                if (auxCamerasDescriptor.AuxCameras[i].AuxCameraRenderTexture != null)
                {
                    _descForkCameraController.ForkFramesImages[i].ForkCameraImage.texture =
                        auxCamerasDescriptor.AuxCameras[i].AuxCameraRenderTexture;
                }
            }
        }

        protected override void SubscribeToBus()
        {
            // Subscribes on write, not on change, so the text refreshes on every write even when
            // the tilt is unchanged.
            databus.SubscribeOnWriteValue(DataBusKey.Tilt, HandleTilt);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnWriteValue(DataBusKey.Tilt, HandleTilt);
        }

        private void HandleTilt(DataBusObject obj)
        {
            float tilt = (float) obj.Value;
            // Formats with at least two integer digits and one decimal; e.g. 3.456 gives "03.5°"
            // and -2 gives "-02.0°".
            _descForkCameraController.TiltText.text = string.Format("{0:00.0}°", tilt);
        }
    }
}
