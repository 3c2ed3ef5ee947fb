/*
 * Lists an exercise's locutions as editable alias and text rows and writes each edit back to the
 * global editor service. Rows are instantiated through the Zenject container and filled from the
 * service when injection runs. InitLocution wires each row to the selection, end-edit and delete
 * handlers. The field value captured on selection is kept in previousAlias or previousContent and
 * compared when editing ends, so only actual changes reach the service. Saving to file passes
 * straight through to the service.
 */
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{
    public class LocutionsPanelController : MonoBehaviour
    {
        [SerializeField]
        private GameObject locutionsParent;

        [SerializeField]
        private GameObject locutionRowPrefab;

        [SerializeField]
        private InfoPopupController popupController;

        private TrainingManagerEditorGlobalService tmGlobalService;

        /// <summary>
        /// Holds the value of the alias field most recently selected. One pair of these fields is
        /// shared by all rows, which works because a field is always selected before it is edited.
        /// </summary>
        private string previousAlias;

        private string previousContent;

        private DiContainer container;

        [Inject]
        private void Construct(ITrainingManagerEditorGlobalService tmg, DiContainer container)
        {
            tmGlobalService = tmg as TrainingManagerEditorGlobalService;
            this.container = container;
            LoadLocutions();
        }

        public void LoadLocutions()
        {
            var exerciseLocution = tmGlobalService.GetLocutions();
            foreach (var tmLocution in exerciseLocution)
            {
                LoadLocution(tmLocution);
            }
        }

        /// <summary>
        /// Instantiating through the container lets the row's own injections run. SetParent with
        /// false keeps the prefab's local layout instead of preserving its world position.
        /// </summary>
        private void LoadLocution(TMText tmLocution)
        {
            GameObject locutionRow = container.InstantiatePrefab(locutionRowPrefab);
            locutionRow.transform.SetParent(locutionsParent.transform, false);
            var locutionController = locutionRow.GetComponent<LocutionRowController>();

            if (ObjectUtil.IsNotNull(locutionController))
            {
                InitLocution(locutionController, tmLocution);
            }
            else
            {
                Debug.LogError("Trying to instantiate a LocutionRowPrefab without an attached LocutionRowController script.");
            }
        }

        /// <summary>
        /// Refuses to add a blank row while any active row still has an empty alias, and shows the
        /// configured popup instead.
        /// </summary>
        public void AddNewLocution(GameObject locutionParent)
        {
            if (!AnyEmptyLocution())
            {
                GameObject locutionRow = container.InstantiatePrefab(locutionRowPrefab);
                locutionRow.transform.SetParent(locutionsParent.transform, false);
                var locutionController = locutionRow.GetComponent<LocutionRowController>();

                if (ObjectUtil.IsNotNull(locutionController))
                {
                    var tmLocution = new TMText();
                    tmLocution.Alias = string.Empty;
                    tmLocution.Text = string.Empty;
                    tmLocution.Locked = false.ToString();
                    InitLocution(locutionController, tmLocution);
                }
            }
            else if (ObjectUtil.IsNotNull(popupController))
            {
                popupController.ShowPopup();
            }
        }

        /// <summary>
        /// The coroutine is started only when this component is active and enabled, because Unity
        /// cannot start a coroutine on an inactive object.
        /// </summary>
        private void InitLocution(LocutionRowController locutionController, TMText tmLocution)
        {
            locutionController.Initialize(tmLocution);

            locutionController.AliasInputField.onSelect
                .AddListener(value => 
                {
                    StorePreviousAlias(value);
                });

            locutionController.AliasInputField.onEndEdit
                .AddListener(value =>
                {
                    StoreLocutionWithCheck(locutionController, value);
                });

            locutionController.ContentInputField.onSelect
                .AddListener(value =>
                {
                    StorePreviousContent(value);
                });

            locutionController.ContentInputField.onEndEdit
                .AddListener(value =>
                {
                    StoreLocution(locutionController, value);
                });

            locutionController.DeleteButton.onClick.AddListener(() =>
            {
                DeleteLocution(locutionController);
            });

            if (isActiveAndEnabled)
            {
                StartCoroutine(ScrollToBottom());
            }
        }

        private void StorePreviousAlias(string value)
        {
            previousAlias = value;
        }

        private void StorePreviousContent(string value)
        {
            previousContent = value;
        }

        /// <summary>
        /// Runs when content editing ends. The service is updated only if the text changed since
        /// selection and the row already has an alias. The locked flag is true when the row's edit
        /// button is hidden.
        /// </summary>
        private void StoreLocution(LocutionRowController locutionController, string newContent)
        {
            if (previousContent != newContent)
            {
                string alias = locutionController.AliasInputField.text;

                if (alias != string.Empty)
                {
                    bool locked = !locutionController.EditButton.gameObject.activeSelf;
                    tmGlobalService.AddOrModifyExerciseLocution(alias, newContent, locked);
                }
            }
        }

        /// <summary>
        /// Handles an alias rename. The new alias must be non-empty and not already known to the
        /// service; if so, the row's content is stored under it and the old alias, if any, is
        /// deleted. For example, renaming intro to welcome adds welcome and removes intro, while
        /// renaming to an existing alias or to empty puts intro back into the field.
        /// </summary>
        private void StoreLocutionWithCheck(LocutionRowController locutionController, string newAlias)
        {
            if (newAlias != previousAlias)
            {
                if (newAlias != string.Empty && ObjectUtil.IsNull(tmGlobalService.GetLocution(newAlias)))
                {
                    string content = locutionController.ContentInputField.text;
                    bool locked = !locutionController.EditButton.gameObject.activeSelf;
                    tmGlobalService.AddOrModifyExerciseLocution(newAlias, content, locked);
                    if (previousAlias != string.Empty)
                    {
                        tmGlobalService.DeleteLocution(previousAlias);
                    }
                }
                else
                {
                    locutionController.AliasInputField.text = previousAlias;
                }
            }
        }

        public void SaveLocutionsToFile()
        {
            tmGlobalService.SaveLocutionsToFile();
        }

        /// <summary>
        /// Removes the locution under the alias currently shown in the row, then destroys the row.
        /// </summary>
        private void DeleteLocution(LocutionRowController locutionController)
        {
            string alias = locutionController.AliasInputField.text;
            tmGlobalService.DeleteLocution(alias);

            Destroy(locutionController.gameObject);
        }

        /// <summary>
        /// Only active rows are checked, because GetComponentsInChildren skips inactive ones by
        /// default.
        /// </summary>
        private bool AnyEmptyLocution()
        {
            var locutions = locutionsParent.GetComponentsInChildren<LocutionRowController>();
            foreach (var locution in locutions)
            {
                if (locution.AliasInputField.text == string.Empty)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Waits for the end of the frame so the layout includes the new row. Then it scrolls to
        /// the bottom, where the normalized vertical position is 0.
        /// </summary>
        private IEnumerator ScrollToBottom()
        {
            yield return new WaitForEndOfFrame();
            var scrollRect = GetComponentInChildren<ScrollRect>();
            if (ObjectUtil.IsNotNull(scrollRect))
            {
                scrollRect.verticalNormalizedPosition = 0f;
            }
        }
    }
}
