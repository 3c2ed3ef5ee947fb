using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    ///     HDES con Needles pasivas.
    /// </summary>
    public class HDES_TP_FakeNeedles : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Valor en Grados del amperimetro en el que pasa a modo positivo o negativo.
        /// </summary>
        [HideInInspector]
        public float AmmeterMidValue = 0;
        /// <summary>
        /// The mid values above are hidden but still serialized. Each keeps 0, or whatever existing
        /// scene data holds, unless code sets it, and none can be edited in the inspector.
        /// </summary>
        public Needle AmmeterNeedle;

        /// <summary>
        /// Valor en Grados del brakePressure en el que pasa a modo positivo o negativo.
        /// </summary>
        [HideInInspector]
        public float BrakePressureMidValue = 0;
        public Needle BrakePressureNeedle;

        /// <summary>
        /// Valor en Grados del DieselExhaust en el que pasa a modo positivo o negativo.
        /// </summary>
        [HideInInspector]
        public float DieselExhaustMidValue = 0;
        public Needle DieselExhaustNeedle;
    }
}
