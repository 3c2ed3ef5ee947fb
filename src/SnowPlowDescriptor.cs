using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The snowplow parts of a vehicle: per blade its bones, the snow cleaners and particle system spawned on them and the
/// colliders of the floating and normal blade modes; the blade parts that the blade animations move; where the deformable
/// surface is cast from; the additional camera of the instructor.
/// </summary>
[DisallowMultipleComponent]
public class SnowPlowDescriptor : BaseVehicleDescriptor
{
    [Serializable]
    public class SnowPlowObjects
    {
        public Transform _bones;
        public GameObject _cleaners;
        public BladeParticleSystem _particleSystem;
        public GameObject _floatingModeCollider;
        public GameObject _normalModeCollider;
    }

    [Serializable]
    public class AnimComponent
    {
        public GameObject Component;
    }

    [Serializable]
    public class SnowplowContainer
    {
        public List<AnimComponent> RotateLeftBladeContainer = new List<AnimComponent>();
        public List<AnimComponent> RotateRightBladeContainer = new List<AnimComponent>();
        public List<AnimComponent> LiftBladeContainer = new List<AnimComponent>();
    }

    public List<SnowPlowObjects> snowPlowObjects = new List<SnowPlowObjects>();

    public SnowplowContainer snowplowContainer = new SnowplowContainer();

    public Transform surfaceCastPosition;

    public GameObject _additionalCamera;
}
