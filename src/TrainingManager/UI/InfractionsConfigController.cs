using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TMPro;
using UnityEngine;
using Zenject;

namespace TrainingManager.UI
{
    /// <summary>
    /// Infractions configuration of the exercise (evaluation by points): one row (InfractionConfController) per
    /// infraction, chosen among the product's infractions (asked to the server), added, edited and deleted by the
    /// user and written to the exercise, with the points of the student's licence (no infraction may take more).
    /// </summary>
    public class InfractionsConfigController : MonoBehaviour
    {
        public event Action<GameObject> InfractionEdited;
        public event Action<GameObject> InfractionDeleted;

        [SerializeField]
        private GameObject infractionPrefab;

        [SerializeField]
        private Transform infractionsParent;

        [SerializeField]
        private TMP_InputField totalLicensePointsInputField;

        private readonly List<GameObject> _infractions = new List<GameObject>();
        /// <summary>
        /// Maps each row to the infraction id it last wrote to the exercise. Several rows may hold
        /// the same id, so an id is removed from the exercise only when no other row holds it.
        /// </summary>
        private readonly Dictionary<GameObject, string> _infractionIds = new Dictionary<GameObject, string>();
        private readonly TrainingManagerEditorInfractionsManager _infractionsManager = new TrainingManagerEditorInfractionsManager();
        private ITrainingManagerEditorGlobalService _tmGlobalService;
        private IConfiguration _configuration;

        public List<GameObject> InfractionList { get { return _infractions; } }

        [Inject]
        private void Construct(ITrainingManagerEditorGlobalService tgc, IConfiguration configuration)
        {
            _tmGlobalService = tgc;
            _configuration = configuration;
            // Rows are rebuilt whenever a template loads or a new exercise starts. Both handlers
            // are removed again in OnDestroy.
            _tmGlobalService.OnLoadExerciseTemplateSuccess += LoadInfractions;
            _tmGlobalService.OnNewExercise += LoadInfractions;
        }

        private void Awake()
        {
            totalLicensePointsInputField.onEndEdit.AddListener(text => SetTotalLicensePoints());
        }

        private void OnDestroy()
        {
            _tmGlobalService.OnLoadExerciseTemplateSuccess -= LoadInfractions;
            _tmGlobalService.OnNewExercise -= LoadInfractions;
        }

        private void LoadInfractions()
        {
            // Iterates over a copy because RemoveRow removes from _infractions.
            foreach (GameObject infraction in _infractions.ToArray())
            {
                RemoveRow(infraction);
            }

            _infractionsManager.Init(_tmGlobalService.Exercise);
            // The server is asked only while the product's infraction list is not loaded.
            if (!_infractionsManager.InfractionsLoaded)
            {
                _infractionsManager.RequestInfractions(_configuration);
            }

            totalLicensePointsInputField.text = _tmGlobalService.Exercise.TrainingManagerExercise.TotalLicensePoints.ToString();
            foreach (TMInfraction infraction in _tmGlobalService.Exercise.TrainingManagerExercise.Infractions)
            {
                GameObject row = CreateRow(infraction.Id, infraction.Points);
                // Fired for each loaded row so listeners see them as if they had been edited.
                if (ObjectUtil.IsNotNull(InfractionEdited)) InfractionEdited(row);
            }
        }

        public void AddInfraction()
        {
            // The new row takes the first of the product's infractions that the exercise does not count yet
            string free = _infractionsManager.GetInfractions().Keys.FirstOrDefault(id => ObjectUtil.IsNull(_infractionsManager.GetItem(id)));
            // Null when every product infraction is already counted or none are loaded. No row is
            // added then.
            if (ObjectUtil.IsNull(free)) return;
            GameObject row = CreateRow(free, 0);
            EditInfraction(row);
        }

        public void EditInfraction(GameObject row)
        {
            InfractionConfController infraction = row.GetComponent<InfractionConfController>();
            string previousId;
            // The previous id leaves the exercise only if the row changed infraction and no other
            // row still shows it.
            if (_infractionIds.TryGetValue(row, out previousId) && ObjectUtil.IsNotNull(previousId) && previousId != infraction.InfractionId && !HeldByAnotherRow(row, previousId))
            {
                _infractionsManager.DeleteItem(previousId);
            }
            // A row with no infraction chosen writes nothing to the exercise.
            if (ObjectUtil.IsNull(infraction.InfractionId))
            {
                return;
            }

            _infractionsManager.AddOrModify(infraction.InfractionId, infraction.PointsCount);
            _infractionIds[row] = infraction.InfractionId;
            if (ObjectUtil.IsNotNull(InfractionEdited)) InfractionEdited(row);
        }

        private void SetTotalLicensePoints()
        {
            int points;
            // TryParse leaves 0 on empty or invalid text, and negatives clamp to 0. For example,
            // "abc" and "-3" both store 0.
            int.TryParse(totalLicensePointsInputField.text, out points);
            _tmGlobalService.Exercise.TrainingManagerExercise.TotalLicensePoints = Mathf.Max(0, points);
        }

        public void DeleteInfraction(GameObject row)
        {
            string id;
            // Same rule as an edit: an id another row still holds stays in the exercise.
            if (_infractionIds.TryGetValue(row, out id) && ObjectUtil.IsNotNull(id) && !HeldByAnotherRow(row, id))
            {
                _infractionsManager.DeleteItem(id);
            }
            RemoveRow(row);
        }

        /// <summary> Another row shows the infraction: the exercise keeps it </summary>
        private bool HeldByAnotherRow(GameObject row, string id)
        {
            return _infractionIds.Any(pair => pair.Key != row && pair.Value == id);
        }

        private GameObject CreateRow(string infractionId, int points)
        {
            GameObject row = Instantiate(infractionPrefab, infractionsParent);
            row.GetComponent<InfractionConfController>().Init(this, _infractionsManager.GetInfractions(), infractionId, points);
            _infractions.Add(row);
            _infractionIds[row] = infractionId;
            return row;
        }

        private void RemoveRow(GameObject row)
        {
            _infractions.Remove(row);
            _infractionIds.Remove(row);
            // Listeners are told before Destroy is called on the row.
            if (ObjectUtil.IsNotNull(InfractionDeleted)) InfractionDeleted(row);
            Destroy(row);
        }
    }
}
