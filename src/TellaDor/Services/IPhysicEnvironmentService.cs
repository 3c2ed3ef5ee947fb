using System;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Interface for physic environment service
    /// </summary>
    public interface IPhysicEnvironmentService: ISceneService {
        /// <summary>
        /// Sets the wind direction.
        /// </summary>
        /// <param name="direction">Direction.</param>
        void SetWindDirection(PhysicEnvironmentService.WindDirection direction);

        /// <summary>
        /// Gets the menu key wind direction.
        /// </summary>
        /// <returns>The menu key wind direction.</returns>
        /// <param name="direction">Direction.</param>
        string GetMenuKeyWindDirection(PhysicEnvironmentService.WindDirection direction);

		/// <summary>
		/// Event when the wind direction has changed
		/// </summary>
     	event Action<PhysicEnvironmentService.WindDirection> OnChangeWindDirection;
		/// <summary>
		/// Read-only here. SetWindDirection is the only setter this interface offers.
		/// </summary>
		PhysicEnvironmentService.WindDirection CurrentWindDirection { get; }

		PhysicMaterial[] PhysicMaterialsAvailable { get; }
     }

}
