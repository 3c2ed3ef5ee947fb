/*
 * Holds the chain renderers for each side and a splash collider, plus a flag whose setter raises
 * OnChains with the new value. onEvent forwards the value of a SingleBoolNetMessage to OnChains
 * without updating the stored flag.
 */
using System;
using TellaDor.Services.Network.Messages;
using UnityEngine;

namespace VehicleDynamics.ComponentBasedModel
{
    public class Chains : MonoBehaviour, IChains 
    {
        [SerializeField]
        private MeshRenderer[] visualLeft;
        [SerializeField]
        private MeshRenderer[] visualRight;
        [SerializeField]
        private GameObject splashCollider;

        private bool enabledChains = false;

        void onEvent(BaseNetMessage netMsg)
        {
            // Messages of any other type cast to null and are ignored.
            SingleBoolNetMessage m = netMsg as SingleBoolNetMessage;

            if (ObjectUtil.IsNotNull(OnChains) && ObjectUtil.IsNotNull(m))
            {
                // Because enabledChains is left unchanged here, EnabledChains can differ from the
                // last value listeners received.
                OnChains(m.value);
            }
        }

        public MeshRenderer[] GetVisualLeft
        {
            get { return visualLeft; }
        }

        public MeshRenderer[] GetVisualRight
        {
            get { return visualRight; }
        }

        public GameObject GetSplashCollider
        {
            get { return splashCollider; }
        }

        public bool EnabledChains
        {
            get { return enabledChains; }
            set 
            { 
                // OnChains is raised on every assignment, including when the value is unchanged.
                enabledChains = value;
                if (ObjectUtil.IsNotNull(OnChains))
                {
                    OnChains(EnabledChains);
                }
            }
        }

        public event Action<bool> OnChains;
    }
}
