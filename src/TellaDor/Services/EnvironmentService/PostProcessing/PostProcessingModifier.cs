/*
 * Serializable group of up to three post-processing prefabs, for the main, rearview and passenger
 * views. It is stored per daytime and read by the manager in daytime mode. Any field may be left
 * null, in which case that view gets no instance.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService.PostProcessing
{
    [Serializable]
    public class PostProcessingModifier
    {
        [SerializeField] private GameObject _mainPostProcessingProfile;

        [SerializeField] private GameObject _rearviewPostProcessingProfile;

        [SerializeField] private GameObject _passengerProcessingProfile;

        public GameObject MainPostProcessingProfile
        {
            get { return _mainPostProcessingProfile; }
            set { _mainPostProcessingProfile = value; }
        }

        public GameObject RearviewPostProcessingProfile
        {
            get { return _rearviewPostProcessingProfile; }
            set { _rearviewPostProcessingProfile = value; }
        }

        public GameObject PassengerPostProcessingProfile
        {
            get { return _passengerProcessingProfile; }
            set { _passengerProcessingProfile = value; }
        }
    }
}
