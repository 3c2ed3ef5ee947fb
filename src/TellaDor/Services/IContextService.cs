using System.Collections.Generic;
using TellaDor.Services.Infraction;
using UnityEngine;
using System;

namespace TellaDor.Services
{
	/// <summary>
	/// Global context store. As an IGlobalService it takes part in the global initialization flow.
	/// </summary>
	public interface IContextService: IGlobalService
	{
		/// <summary>
		/// Cleans all context values. This replaces the old SharedValue.Dispose() method
		/// </summary>
		void Clear();
		/// <summary>
		/// Removes a single variable, whereas Clear empties every context value.
		/// </summary>
		void ClearVariable(string var);
		IInstructor CurrentInstructor { get; }
		IStudent CurrentStudent { get; }
		bool ExerciseParametersAreValid();
		event Action OnExerciseParametersValidated;
		void ValidateParameters(Dictionary<string, string> parameters);
		/// <summary>
		/// Both parameter dictionaries are get-only, so callers can change their entries but cannot
		/// replace the dictionaries.
		/// </summary>
		Dictionary<string, string> OriginalExerciseParameteres { get; }
		Dictionary<string, string> ModifiedExerciseParameteres { get; }
		Dictionary<string, string> CurrentExerciseStatistics { get; set; }
		string XmlStatistics { get; set; }
		IExerciseConfiguration CurrentExerciseConfiguration { get; set; }
		SimulatorInfo CurrentSimulatorInfo { get; set; }
		InfractionData[] ExerciseInfractions{ get; set; }
		/// <summary>
		/// Returns the value of a context variable 
		/// </summary>
		/// <param name="name"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		T GetVariableValue<T>(string name);
		/// <summary>
		/// Sets the value of a new or existing Context variable
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <typeparam name="T"></typeparam>
		void SetVariableValue<T>(string name, T value);
	}
}
