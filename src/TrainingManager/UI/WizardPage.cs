using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace TrainingManager.UI
{
    /// <summary>
    /// A page of the exercise configuration wizard: shown or hidden by the wizard, titled with a locution. Its
    /// validation tells whether it has something to warn about: a required field left empty.
    /// </summary>
    public class WizardPage : MonoBehaviour
    {
        [SerializeField]
        private string title;

        [SerializeField]
        private List<TMP_InputField> requiredFields = new List<TMP_InputField>();

        [SerializeField]
        private string requiredFieldsMessage = "locution_1586";

        public string Title { get { return title; } }

        public bool Enabled
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        /// <summary> True when a required field of the page is empty; errorMessage is then the locution that says so </summary>
        public bool Validate(out string errorMessage)
        {
            errorMessage = requiredFields.Exists(field => string.IsNullOrEmpty(field.text)) ? requiredFieldsMessage : string.Empty;
            return !string.IsNullOrEmpty(errorMessage);
        }
    }
}
