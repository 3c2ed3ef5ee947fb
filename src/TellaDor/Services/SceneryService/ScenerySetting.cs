/*
 * Scenery configuration assets that derive from a common ScenerySetting holding two positions. One
 * asset adds ground materials, a scene radius, height limits, an infraction filter and a lake
 * flag. The other adds clip-plane distances and per-layer culling tables for normal and
 * low-visibility conditions.
 */
using TellaDor.Services.Infraction;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable, CreateAssetMenu(fileName = "BasicScenerySetting.asset", menuName = "ScenerySetting/Basic ScenerySetting", order = 2000)]
    public class BasicScenerySetting : ScenerySetting
    {
        [Serializable]
        public class SceneryHeight
        {
            /// <summary>
            /// The default range of -55 to 55 applies until the asset's serialized values replace
            /// it.
            /// </summary>
            public float min = -55;
            public float max = 55;
        }
       
        public PhysicMaterial[] allowedGrounds;

        [Tooltip("Half of the upper side of the scene.")]
        public float SceneryRadius;

        public InfractionFilter InfractionFilter;

        public SceneryHeight Height;

        public bool SceneryHasLake;

        public Vector3 unusedAssetsPosition;

        /// <summary>
        /// Unity runs this constructor before deserializing, so (5000, 5000, 5000) is only the
        /// value a new asset starts with; saved values override it.
        /// </summary>
        public BasicScenerySetting()
        {
            unusedAssetsPosition = new Vector3(5000, 5000, 5000);
        }
    }

    [Serializable, CreateAssetMenu(fileName = "CameraScenerySetting.asset", menuName = "ScenerySetting/Camera Setting", order = 2000)]
    public class CameraScenerySetting : ScenerySetting
    {
        public LogicCameraLayerCullDistanceScriptable CullDistances;
        public LogicCameraLayerCullDistanceScriptable LowVisibilityCullDistances;
        /// <summary>
        /// The Range attributes bound only the inspector sliders, not values set from code.
        /// </summary>
        [Space, Range(0f, 200f)] public float Near = 0.2f;
        [Range(0f, 10000f)] public float Far = 1800;
        public float LowVisibilityFar = 800;

        [Space] public List<CullingDistance> DistancesToUse = new List<CullingDistance>();
    }

    public  class ScenerySetting : ConfigurableSetting
    {
        public Vector3 unusedCarsPosition;
        public Vector3 globalPointOffset;
    }
}
