/*
 * Base for the speed and RPM settings classes; its nested Settings holds serialized default values
 * that their Settings types extend.
 */
using TellaDor.Services;
using UnityEngine;

public class VehicleSerializedSettings : MonoBehaviour
{
    [System.Serializable]
    public class Settings
    {
        public float NeedleVelocity = 5f;
        public float MaxValueAngle = -20f;
        public float ZeroValueAngle = 210f;

        public int ValueMax = 200;
        public int ValueRange = 20;
        public int SeparatorsRange = 5;

        public float TextPercentage = 1f;
    }
}
