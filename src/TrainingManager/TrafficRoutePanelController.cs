/*
 * Drives a traffic-route editing panel. UI callbacks write the name, loop type, single-or-many
 * entity mode, frequency, speed and collision flag into the inherited RouteEditor, and
 * UpdatePanelValues copies the editor's values back into the fields. manyEntities and
 * currentRepeatPanel are shared state: SetEntityMode and ShowPropertiesPanel set them, and
 * SetRepetitions and ShowRepeatPanel act on whichever repeat panel was chosen. Button captions
 * come from the localization service by fixed keys.
 */
using TellaDor.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager
{
	public partial class TrafficRoutePanelController : EditRoutePanelController
	{
		#region Variables
		[SerializeField] private GameObject oneEntityRepeatPanel;
		[SerializeField] private GameObject manyEntitiesRepeatPanel;
		[SerializeField] private GameObject quantityPanel;

		[SerializeField] private Toggle collisionableToggle;
		[SerializeField] private TMP_InputField frequencyInputField;
		[SerializeField] private TMP_InputField speedInputField;
		[SerializeField] private TMP_InputField nameInputField;
		[SerializeField] private TextMeshProUGUI quantityButtonText;

		/// <summary>
		/// True when the route uses more than one entity; it enables the frequency field and picks
		/// the repeat panel.
		/// </summary>
		private bool manyEntities;
		private GameObject currentRepeatPanel;

		[Inject] private ILocalizationService localization;
        #endregion

        #region Functions
        public void SetName() { SetName(nameInputField.text); }
        private void SetName(string name) { RouteEditor.Name = name; }

        public void SetRepetitions(int mode)
        {
            // currentRepeatPanel is not null-checked here, so SetEntityMode or ShowPropertiesPanel
            // must have run first.
            currentRepeatPanel.SetActive(false);
            RouteEditor.LoopType = mode;
            repetitionsButtonText.text = GetRepetitionsButtonText();
        }

        public void SetEntityMode(int mode)
        {
            // Mode 0 selects a single entity and mode 1 many; any other value leaves both fields
            // unchanged but is still stored as Amount.
            switch (mode)
            {
                case 0:
                    manyEntities = false;
                    currentRepeatPanel = oneEntityRepeatPanel;
                    break;
                case 1:
                    manyEntities = true;
                    currentRepeatPanel = manyEntitiesRepeatPanel;
                    break;
            }

            RouteEditor.Amount = mode;
            frequencyInputField.interactable = manyEntities;
            quantityButtonText.text = GetQuantityButtonText();
        }

        /// <summary>
        /// int.Parse throws FormatException on empty or non-numeric text, so the field must hold an
        /// integer when this runs; SetSpeed below has the same rule.
        /// </summary>
        public void SetFrenquency() { SetFrequency(int.Parse(frequencyInputField.text)); }
        private void SetFrequency(int value) { RouteEditor.Frecuency = value; }

        public void SetSpeed() { SetSpeed(int.Parse(speedInputField.text)); }
        private void SetSpeed(int value) { RouteEditor.Speed = value; }

        public void SetCollisionable()
        {
            SetCollisionable(collisionableToggle.isOn);
            // Refreshes the toggle's background to match its new state.
            collisionableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        }
        private void SetCollisionable(bool value) { RouteEditor.Collisionable = value; }

        protected override void UpdatePanelValues()
        {
            // Only the flag is derived here; currentRepeatPanel is chosen later, in
            // ShowPropertiesPanel.
            manyEntities = RouteEditor.Amount > 0;

            nameInputField.text = RouteEditor.Name;
            quantityButtonText.text = GetQuantityButtonText();
            repetitionsButtonText.text = GetRepetitionsButtonText();
            // The F0 format shows the value with no decimals.
            frequencyInputField.text = RouteEditor.Frecuency.ToString("F0");
            speedInputField.text = RouteEditor.Speed.ToString("F0");
        }

        public void ShowPropertiesPanel()
        {
            frequencyInputField.interactable = manyEntities;
            currentRepeatPanel = manyEntities ? manyEntitiesRepeatPanel : oneEntityRepeatPanel;
            propertiesPanel.SetActive(!propertiesPanel.activeInHierarchy);
        }

        public void ShowRepeatPanel()
        {
            if (ObjectUtil.IsNotNull(currentRepeatPanel)) currentRepeatPanel.SetActive(!currentRepeatPanel.activeInHierarchy);
        }

        protected override void CalculatePanelPositions()
        {
            Vector3 positions = RepositionMainAndPropertiesPanels();
            Vector3 propertiesPosition = propertiesPanel.transform.position;
            Vector3 propertiesLocalPosition = propertiesPanel.transform.localPosition;
            Rect propertiesRect = (propertiesPanel.transform as RectTransform).rect;

            oneEntityRepeatPanel.transform.localPosition = positions;
            manyEntitiesRepeatPanel.transform.localPosition = positions;
            quantityPanel.transform.localPosition = positions;

            // position.y minus localPosition.y roughly gives the parent's y, so the test asks
            // whether the panel's bottom falls below zero. With y 100, local y 40 and height 80,
            // 100 - 40 - 80 = -20, so the local y becomes 80 - 28 = 52.
            if (propertiesPosition.y - propertiesLocalPosition.y - propertiesRect.height < 0) propertiesLocalPosition.y = propertiesRect.height - 28f;
            propertiesPanel.transform.localPosition = propertiesLocalPosition;
        }

        private string GetQuantityButtonText()
        {
            // Amount 0 picks one caption; any other Amount picks the other.
            if (RouteEditor.Amount == 0) return localization.Get("locution_1627");
            else return localization.Get("locution_1628");
        }

        private string GetRepetitionsButtonText()
        {
            // LoopType 0 and 1 each have their own caption, and every other value falls through to
            // the third.
            if (RouteEditor.LoopType == 0) return localization.Get("locution_1623");
            else if (RouteEditor.LoopType == 1) return localization.Get("locution_1624");
            else return localization.Get("locution_1622");
        }
        #endregion
    }
}
