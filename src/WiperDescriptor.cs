using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wipers of a vehicle: each wiper with the dummy that is placed on it (where the wiped area of the windshield
/// follows it), and the animator that moves them.
/// </summary>
[DisallowMultipleComponent]
public class WiperDescriptor : BaseVehicleDescriptor
{
    [Serializable]
    public class Wiper
    {
        public GameObject wiper;
        public GameObject wiperDummy;
    }

    public List<Wiper> wipers = new List<Wiper>();

    public Animator WiperAnimator;
}
