/*
 * Reports snow height at a world position through a function chosen at Init. That is the
 * deformable surface's collision offset when the environment has one, and zero otherwise. A debug
 * flag overrides both with a fixed height.
 */
using System;
using TellaDor.Services.EnvironmentService;
using UnityEngine;

[Serializable]
public class PhysicSnowManager
{
    private Func<Vector3, float> func;
    [SerializeField] private bool isDebug;
    [SerializeField] private float debugHeight;

    IDeformableSurfaceEnvironment deformableEnvironment;

    public void Init()
    {
        func = None;
    }

    public void Init(IEnvironmentComponents environmentComponents)
    {
        deformableEnvironment = environmentComponents.DeformableSurfaceEnvironment;
        if (deformableEnvironment != null)
            func = deformableEnvironment.GetCollisionOffset;
        else
            func = None;
    }

    public float GetSnowHeight(Vector3 position)
    {
        if (isDebug)
            return debugHeight;

        // func is null until one of the Init overloads has run, so calling this earlier throws
        // unless isDebug is set.
        return func(position);
    }

    float None(Vector3 pos) => 0;
}
