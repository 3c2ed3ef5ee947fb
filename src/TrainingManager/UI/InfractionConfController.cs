using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TrainingManager.UI
{
    /// <summary>
    /// An infraction of the infractions configuration: the infraction chosen in the dropdown (of the product's
    /// infractions) and the points it costs. Its edits and its deletion go to the infractions configuration.
    /// </summary>
    public class InfractionConfController : MonoBehaviour
    {
        public TMP_Dropdown InfractionDropdown;
        public TMP_InputField Points;

        [SerializeField]
        private Button deleteButton;

        private List<string> _infractionIds = new List<string>();

        /// <summary> Id of the infraction chosen </summary>
        public string InfractionId
        {
            get { return InfractionDropdown.value < _infractionIds.Count ? _infractionIds[InfractionDropdown.value] : null; }
        }

        public int PointsCount
        {
            get
            {
                int points;
                return int.TryParse(Points.text, out points) ? points : 0;
            }
        }

        public void Init(InfractionsConfigController infractions, Dictionary<string, string> productInfractions, string infractionId, int points)
        {
            _infractionIds = new List<string>(productInfractions.Keys);
            InfractionDropdown.options.Clear();
            InfractionDropdown.AddOptions(new List<string>(productInfractions.Values));
            InfractionDropdown.value = Mathf.Max(0, _infractionIds.IndexOf(infractionId));
            Points.text = points.ToString();

            InfractionDropdown.onValueChanged.AddListener(value => infractions.EditInfraction(gameObject));
            Points.onEndEdit.AddListener(text => infractions.EditInfraction(gameObject));
            deleteButton.onClick.AddListener(() => infractions.DeleteInfraction(gameObject));
        }
    }
}
