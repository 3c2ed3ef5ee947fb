/*
 * Copies ground material definitions. The GroundMaterial copy can rebind its marks renderer and
 * particle emitter to same-named components under another transform, while CopyTo shares the
 * original references. The ExtendedGroundMaterial copy rebuilds its weather list entry by entry,
 * so edits to the copy's weather data do not reach the original.
 */
using UnityEngine;
using Utils;
using VehiclePhysics;

namespace VehicleDynamics{
    public static class GroundUtils {
        public static GroundMaterial Copy(GroundMaterial original, Transform parent = null) {
            return new GroundMaterial() {
                grip = original.grip,
                drag = original.drag,
                marksRenderer = GetEquivalentComponent(original.marksRenderer, parent),
                particleEmitter = GetEquivalentComponent(original.particleEmitter, parent),
                physicMaterial = original.physicMaterial,
                surfaceType = original.surfaceType
            };
        }

        public static void CopyTo(GroundMaterial origin, GroundMaterial destination) {
            destination.grip = origin.grip;
            destination.drag = origin.drag;
            destination.marksRenderer = origin.marksRenderer;
            destination.particleEmitter = origin.particleEmitter;
            destination.physicMaterial = origin.physicMaterial;
            destination.surfaceType = origin.surfaceType;
        }

        /// <summary>
        /// Matches by GameObject name among components of the same type under parent, inactive ones
        /// included; the first match wins and no match yields null. A null parent keeps the
        /// original component.
        /// </summary>
        static T GetEquivalentComponent<T>(T component, Transform parent) where T : Component {
            if (component == null) {
                return null;
            }
            if (parent == null) {
                return component;
            }
            foreach (var currentComponent in parent.GetComponentsInChildren<T>(true)) {
                if (currentComponent.name == component.name) {
                    return currentComponent;
                }
            }
            return null;
        }

        public static ExtendedGroundMaterial Copy(ExtendedGroundMaterial original) {
            var extendedGroundMaterial = new ExtendedGroundMaterial();
            CopyTo(original, extendedGroundMaterial);
            return extendedGroundMaterial;
        }

        public static void CopyTo(ExtendedGroundMaterial origin, ExtendedGroundMaterial destination) {
            destination.name = origin.name;
            // The physic material reference is shared, not duplicated.
            destination.physicMaterial = origin.physicMaterial;
            destination.rough = origin.rough;
            // The destination gets a fresh list instead of having its old one cleared;
            // origin.weathers must not be null.
            destination.weathers = new System.Collections.Generic.List<WeatherGroundMaterialData>();
            foreach (var weatherGround in origin.weathers) {
                destination.weathers.Add(new WeatherGroundMaterialData() { 
                    drag = weatherGround.drag, 
                    grip = weatherGround.grip, 
                    weather = weatherGround.weather
                });
            }
        }
    }
}
