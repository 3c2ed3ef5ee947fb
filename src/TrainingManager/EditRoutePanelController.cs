using Sirenix.OdinInspector;

namespace TrainingManager
{
    using UnityEngine;
    using TMPro;
    using RouteCreator;
    using UnityEngine.Events;

    /// <summary>Logic for editing a route item</summary>
    public abstract class EditRoutePanelController : PanelController
    {
        /// <summary>All the editable properties of a route item</summary>
        [SerializeField] protected GameObject propertiesPanel;
        /// <summary>The displayed repetitions of the route item</summary>
        [SerializeField] protected TextMeshProUGUI repetitionsButtonText;
        /// <summary>Event invoked when the route is modified</summary>
        [SerializeField] protected UnityEvent onRouteModified;
        [SerializeField] protected string confirmDeletionText = "locution_1701";
    
        /// <summary>The route item being edited</summary>
        protected IRouteEditor RouteEditor {get; private set;}

        protected EditRoutePanelController()
        {
            buttonSize = new Vector2(195f, 28f);
        }
    
        /// <summary>Opens the main panel of the controller to edit the selected route item</summary>
        /// <param name="routeEditor">Editor instance</param>
        public void Open(IRouteEditor routeEditor)
        {
            if (_addItemController.PanelEnabled())
            {
                _addItemController.EnablePanelRecursively(false);
            }
            _tmSceneService.ItemOptionsPanel = this;
            RouteEditor = routeEditor;
            // The position must be set before CalculatePanelPositions, which reads it.
            GetPanelTransform().position = Input.mousePosition;
            CalculatePanelPositions();
            UpdatePanelValues();
        }
        
        /// <summary>Receives the edit event from UI</summary>
        public void EditRoute()
        {
            RouteEditor.Edit();
            NotifyRouteModified();
        }
    
        /// <summary>Receives the delete event from UI</summary>
        public void DeleteRoute()
        {
            RouteEditor.Delete();
            NotifyRouteModified();
        }

        public void ShowConfirmPopup()
        {
            // DeleteRoute runs only if the user confirms.
            _runtimeDialog.ShowDialog("hud_not_available_title", confirmDeletionText, "", DeleteRoute, _runtimeDialog.Close);
        }

        /// <summary>Recalculates the panel positioning to always stay inside the screen</summary>
        /// <returns>The difference with the old position</returns>
        protected Vector3 RepositionMainAndPropertiesPanels()
        {
            var panelPos = GetPanelTransform().position;
            var panelRect = GetPanelRectTransform().rect;

            // Flips left on right-edge overflow, e.g. x 1800 with width 195 on a 1920 screen gives
            // 1605.
            if (panelPos.x + panelRect.width > Screen.width)
            {
                panelPos.x -= panelRect.width;
            }

            // The panel extends downward from its position, so it is moved up when it would pass
            // below the bottom edge.
            if (panelPos.y - panelRect.height < 0)
            {
                panelPos.y += panelRect.height;
            }
            GetPanelTransform().position = panelPos;

            propertiesPanel.transform.localPosition = new Vector2(panelRect.width, 0); // The properties panel is the child of this transform, it shouldn't be moved directly
            // This is read back after the reset above, so the properties panel defaults to the
            // right edge of the main panel.
            var propertiesLocalPos = propertiesPanel.transform.localPosition;
            var propertiesRect = (propertiesPanel.transform as RectTransform).rect;
            
            var diff = new Vector3(propertiesRect.width, 0);

            // Adding buttonSize.x keeps room for a button beyond the properties panel; without
            // that room the properties panel is placed on the left of the main panel instead.
            if (panelPos.x + panelRect.width + propertiesRect.width + buttonSize.x > Screen.width)
            {
                propertiesLocalPos.x = -propertiesRect.width;
                // When flipped, the offset is the negative main panel width rather than the
                // properties width.
                diff.x = -panelRect.width;
            }

            propertiesPanel.transform.localPosition = propertiesLocalPos;
            return diff;
        }

        protected void NotifyRouteModified()
        {
            if (onRouteModified != null)
            {
                onRouteModified.Invoke();
            }
        }

        protected abstract void CalculatePanelPositions();
        protected abstract void UpdatePanelValues();
    }
}
