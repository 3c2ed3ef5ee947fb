/*
 * Abstract ScriptableObject base for the modifier assets, holding the serialized modifier kind and
 * a preset id. Subclasses such as FogSetting and SnowModifier set _modifierType in their
 * constructors and return it from ModifierType.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService {
    /// <summary>
    /// Clase para los modificadores de entorno
    /// </summary>
    [Serializable]
    public abstract class ModifierEnvironment : ScriptableObject, IModifierEnvironment {        

        [SerializeField]
        protected EnvironmentParams.TModifiers _modifierType;

        [Tooltip("Id del preset"), SerializeField]
        protected string _configurationId;

        protected ModifierEnvironment() {
            
        }

        public string ConfigurationId {
            get => _configurationId; set => _configurationId = value;
        }

        public abstract EnvironmentParams.TModifiers ModifierType { get; }
    } 

}
