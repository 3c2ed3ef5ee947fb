using System;
using System.Collections.Generic;
using TellaDor.Services.Infraction;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Keeps the data shared along a session: the student and instructor, the simulator information, the
    /// exercise configuration with its parameters and results, and named context variables.
    /// </summary>
    public class ContextService : IContextService
    {
        [Inject] private IStudent student;
        [Inject] private IInstructor instructor;

        private readonly string logTag = typeof(ContextService).Name;
        private readonly Dictionary<string, object> variables = new Dictionary<string, object>();
        private bool exerciseParametersAreValid;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public event Action OnExerciseParametersValidated;

        public IInstructor CurrentInstructor { get { return instructor; } }
        public IStudent CurrentStudent { get { return student; } }
        public Dictionary<string, string> OriginalExerciseParameteres { get; private set; }
        public Dictionary<string, string> ModifiedExerciseParameteres { get; private set; }
        public Dictionary<string, string> CurrentExerciseStatistics { get; set; }
        public string XmlStatistics { get; set; }
        public IExerciseConfiguration CurrentExerciseConfiguration { get; set; }
        public SimulatorInfo CurrentSimulatorInfo { get; set; }
        public InfractionData[] ExerciseInfractions { get; set; }

        public ContextService()
        {
            OriginalExerciseParameteres = new Dictionary<string, string>();
            ModifiedExerciseParameteres = new Dictionary<string, string>();
        }

        public void GlobalInitialization()
        {
            // No simulator info until the simulator's check (CheckSimAction) gives it: the interop requests send
            // their placeholders for its empty values.
            CurrentSimulatorInfo = ScriptableObject.CreateInstance<SimulatorInfo>();
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// The exercise parameters chosen for the next exercise: they are kept as the original ones, and the
        /// modified ones start as a copy of them.
        /// </summary>
        public void ValidateParameters(Dictionary<string, string> parameters)
        {
            OriginalExerciseParameteres = new Dictionary<string, string>(parameters);
            ModifiedExerciseParameteres = new Dictionary<string, string>(parameters);
            exerciseParametersAreValid = true;
            Debug.Log($"{logTag} Exercise parameters validated ({parameters.Count})");
            OnExerciseParametersValidated?.Invoke();
        }

        public bool ExerciseParametersAreValid()
        {
            return exerciseParametersAreValid;
        }

        public void Clear()
        {
            student.Reset();
            instructor.Reset();
            variables.Clear();
            OriginalExerciseParameteres.Clear();
            ModifiedExerciseParameteres.Clear();
            exerciseParametersAreValid = false;
            CurrentExerciseStatistics = null;
            XmlStatistics = null;
            CurrentExerciseConfiguration = null;
            ExerciseInfractions = null;
        }

        public void ClearVariable(string var)
        {
            variables.Remove(var);
        }

        /// <summary>
        /// Returns the value of a context variable, or the default value of its type when it is not set.
        /// </summary>
        public T GetVariableValue<T>(string name)
        {
            object value;
            if (variables.TryGetValue(name, out value) && value is T)
            {
                return (T)value;
            }
            return default(T);
        }

        public void SetVariableValue<T>(string name, T value)
        {
            variables[name] = value;
        }
    }
}
