/*
 * Asset storing one antialiasing mode from PostProcessLayer.Antialiasing in the post-processing
 * stack.
 */
using AwesomeTechnologies.VegetationSystem;

using TellaDor.Services;
using TellaDor.Services.AWSCamera;

using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

using Zenject;


public class PostProcessLayerSettings : ScriptableObject
{
    public PostProcessLayer.Antialiasing Antialiasing;
}
