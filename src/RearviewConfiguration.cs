/*
 * A ScriptableObject asset holding a list of named camera setups for the rearview mirrors. Each
 * Sets entry stores its values in private serialized fields that are edited in the Unity
 * inspector. Code reads them through getter-only properties.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;

[Serializable]
public class RearviewConfiguration : ScriptableObject
{
    [Serializable]
    public class Sets
    {
        [Tooltip("Intensidad del ambiente de marmoset")]
        [SerializeField] private string _configurationId = "NewSet";

        [Tooltip("Intensidad del ambiente de marmoset")]
        [SerializeField] private LayerMask _cullingMask;

        /// <summary>
        /// Range only limits the inspector slider to 1–179; the value is stored and returned as an
        /// int.
        /// </summary>
        [Tooltip("Intensidad del ambiente de marmoset")]
        [Range(1f, 179f), SerializeField] private int _FOV;

        [Tooltip("Intensidad del ambiente de marmoset")]
        [SerializeField] private float _near;

        [Tooltip("Intensidad del ambiente de marmoset")]
        [SerializeField] private float _far;

        [Tooltip("Prioridad de render en situaciones de bajo FPS")]
        [SerializeField] private TellaDor.Services.FrameRateService.Priority _renderPriority = TellaDor.Services.FrameRateService.Priority.MID_HIGH;

        [Tooltip("Cull Distances por capa")]
        [SerializeField] private LogicCameraLayerCullDistances _cullDistances;

        [Tooltip("Low Visibility Cull Distances por capa")]
        [SerializeField] private LogicCameraLayerCullDistances _lowVisibilitycullDistances;

        public string ConfigurationId { get { return _configurationId; } }

        /// <summary>
        /// LayerMask converts implicitly to its int bit mask, where each set bit selects one layer.
        /// </summary>
        public int CullingMask { get { return _cullingMask; } }

        public int Fov { get { return _FOV; } }

        public float Near { get { return _near; } }

        public float Far { get { return _far; } }

        public TellaDor.Services.FrameRateService.Priority RenderPriority { get { return _renderPriority; } }

        public LogicCameraLayerCullDistances CullDistances { get { return _cullDistances; } }

        public LogicCameraLayerCullDistances LowVisibilitycullDistances { get { return _lowVisibilitycullDistances; } }
    }

    /// <summary>
    /// The list starts empty, with room for one entry; the asset's serialized data fills it.
    /// </summary>
    [SerializeField]
    private List<Sets> _setsRearviews = new List<Sets>(1);

    /// <summary>
    /// Returns the stored list itself, so callers that add or remove entries change the asset's
    /// list.
    /// </summary>
    public List<Sets> SetsRearviews { get { return _setsRearviews; } }
}
