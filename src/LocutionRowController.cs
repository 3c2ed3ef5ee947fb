/*
 * Fills one locution row's alias and content fields from a TMText and locks the row when that
 * locution is marked locked. The accessors expose the row's fields and buttons so an owning
 * controller can read them and attach listeners.
 */
using TMPro;
using TrainingManager;
using UnityEngine;
using UnityEngine.UI;

public class LocutionRowController : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField]
    private TMP_InputField aliasInputField;

    [SerializeField]
    private TMP_InputField contentInputField;

    [SerializeField]
    private Button deleteButton;

    [SerializeField]
    private Button editButton;

    #endregion

    #region Accessor
    public TMP_InputField AliasInputField => aliasInputField;
    public TMP_InputField ContentInputField => contentInputField;
    public Button DeleteButton => deleteButton;
    public Button EditButton => editButton;
    #endregion

    public void Initialize(TMText tmLocution)
    {
        aliasInputField.text = tmLocution.Alias;
        contentInputField.text = tmLocution.Text;

        // Locked is a string compared ordinally with bool.TrueString ("True"), so "true" in lower
        // case does not lock. When locked, the content field stays editable, the alias field and
        // delete button are disabled, and the edit button is hidden.
        if (tmLocution.Locked == bool.TrueString)
        {
            aliasInputField.interactable = false;

            editButton.gameObject.SetActive(false);

            deleteButton.interactable = false;
        }
    }
}
