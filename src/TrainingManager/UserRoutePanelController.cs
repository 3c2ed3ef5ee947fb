/*
 * Editing panel for the user route. It stores the chosen loop type in RouteEditor, then calls
 * NotifyRouteModified. It also keeps the repetitions and properties panels on screen. It shows no
 * field values, so UpdatePanelValues does nothing.
 */
using UnityEngine;
using Zenject;

namespace TrainingManager
{
	public class UserRoutePanelController : EditRoutePanelController
	{
		[SerializeField] private GameObject repetitionsPanel;

		public void SetRepetitions(int mode)
		{
			RouteEditor.LoopType = mode;
			NotifyRouteModified();
		}

		protected override void UpdatePanelValues()
		{
		}

		protected override void CalculatePanelPositions()
		{
			repetitionsPanel.transform.localPosition = RepositionMainAndPropertiesPanels();
			Vector3 propertiesPosition = propertiesPanel.transform.position;
			Vector3 propertiesLocalPosition = propertiesPanel.transform.localPosition;
			Rect propertiesRect = (propertiesPanel.transform as RectTransform).rect;

			Rect repetitionsRect = (repetitionsPanel.transform as RectTransform).rect;

			// Same bottom check as the traffic panel, but it also leaves room for the repetitions
			// panel's height and resets by buttonSize.y instead of a fixed 28.
			if (propertiesPosition.y - propertiesLocalPosition.y - propertiesRect.height - repetitionsRect.height < 0) propertiesLocalPosition.y = propertiesRect.height - buttonSize.y;
			propertiesPanel.transform.localPosition = propertiesLocalPosition;
		}
	}
}
