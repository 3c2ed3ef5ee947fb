using System;
using UnityEngine;

/// <summary>
/// Noise of the time made of a base value plus several Perlin noises, each of its own amplitude and frequency
/// (e.g. the gusts that modify the wind velocity).
/// </summary>
[Serializable]
public class ComplexNoise
{
    /// <summary>
    /// Perlin noise of the time: a value between 0 and the amplitude that changes smoothly at the given frequency.
    /// </summary>
    [Serializable]
    public class Perlin
    {
        public float amplitude = 1;
        public float frequency = 1;

        public float value { get; private set; }

        public void Update(float time)
        {
            value = amplitude * Mathf.PerlinNoise(time * frequency, 0);
        }
    }

    public float baseValue = 1;
    public Perlin[] noises = new Perlin[0];

    public float finalValue { get; private set; }

    public void Update(float time)
    {
        finalValue = baseValue;
        for (int i = 0; i < noises.Length; i++)
        {
            noises[i].Update(time);
            finalValue += noises[i].value;
        }
    }
}
