/*
 * Serialized suspension data: the body transform and its animator, an override flag with front and
 * rear values clamped to 0–1 in the inspector, and a failure offset.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;

/// <summary>
/// Unity adds an Animator to the object when this component is added, and allows only one instance
/// per GameObject.
/// </summary>
[DisallowMultipleComponent] [RequireComponent(typeof(Animator))]
public class AnimationSuspensionDescriptor : MonoBehaviour 
{
    [FormerlySerializedAs("BodyTransform")] [NotNull]
    public Transform bodyTransform;
    [FormerlySerializedAs("Animator")] [NotNull]
    public Animator animator;

    public bool OverrideBehaviour;
    
    [Range(0.0f, 1.0f)]
    public float OverrideFrontSuspension;
    [Range(0.0f, 1.0f)]
    public float OverrideRearSuspension;

    [Tooltip("How much the front absorber sinks when the suspension breaks down")]
    public Vector3 SuspensionFailureOffset;
}
