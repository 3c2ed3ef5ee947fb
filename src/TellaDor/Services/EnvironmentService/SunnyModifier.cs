using Assets.tellador.CommonTools.Utils;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Services.EnvironmentService {
    /// <summary>
    /// Modifica propiedades de las texturas en el asfalto HDRP/URP
    /// </summary>
    [Serializable]
	public class SunnyModifier : ModifierEnvironment {

        /// <summary>
        /// Only the type tag is set here. This modifier adds no fields of its own beyond the base
        /// class.
        /// </summary>
        SunnyModifier() {
            _modifierType = TModifiers.SUNNY;            
        }

        public override TModifiers ModifierType => _modifierType;
       

    }
}
