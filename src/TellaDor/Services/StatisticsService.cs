using TellaDor.Configuration;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Statistics of the exercise of the scene (StatisticInstaller binds it from its prefab): the plainest service
    /// that the binding needs. No component of the sources records a statistic, so they stay empty.
    /// </summary>
    public class StatisticsService : MonoBehaviour, IStatisticService
    {
        private readonly ExerciseResults statistics = new ExerciseResults();

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        public ExerciseResults GetStatistics()
        {
            return statistics;
        }

        public Statist GetStaticInfo(string header)
        {
            return new Statist();
        }

        public ResultsParam GetResultsOfStatistics()
        {
            return null;
        }
    }
}
