/*
 * Lists fork frames, each pairing a RectTransform and a RawImage camera feed with a monitor index,
 * plus a text for the tilt value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_LSP_ForkCameraInfo : AbstractHComponentDescriptor
    {
        [System.Serializable]
        public struct ForkFrameInfo
        {
            public RectTransform ForkFrame;
            public RawImage ForkCameraImage;
            public int MonitorIndex;
        }

        [Header("Fork Frames Images")]
        public List<ForkFrameInfo> ForkFramesImages;

        [Header("Tilt Info")]
        public Text TiltText;
    }
}
