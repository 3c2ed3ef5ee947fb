/*
 * ScriptableObject asset, created from the Unity Create menu, that holds tunable windshield values
 * such as drop grids and sizes, blur and wiper range.
 */
using System;
using TellaDor.Configuration;
using UnityEngine;

namespace TellaDor.Vehicles
{
    [Serializable]
    [CreateAssetMenu(fileName = "WindshieldSetting.asset", menuName = "Windshield Setting", order = 600)]
    public class WindshieldSetting: ScriptableObject
    {
       
        public float TimeSpeed;
        /// <summary>
        /// Range attributes only limit Inspector sliders. Values assigned from code are not
        /// clamped, and the fields without Range accept any float.
        /// </summary>
        [Range(-5f, 5f)]
        public float Distortion;

        public float DynamicDropsGrid;

        [Range(0.01f, 10f)]
        public float DynamicDropSize;

        [Range(0f, 1f)]
        public float Vaho;

        public float StaticDropsGrid;

        public float StaticDropsSize;

        [Range(0f, 0.5f)]
        public float Blur;

        [Range(0f, 0.1f)]
        public float SpeedBlur;

        [Range(0f, 5f)]
        public float WiperRange;
    }
}
