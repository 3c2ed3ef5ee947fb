using System.Collections;
using System.Collections.Generic;
using VehicleFactory;
using Traffic;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Interface for TM tool editor Services Layer
    /// </summary>
    public interface ITrainingManagerEditorSceneService : ISceneService
    {
        /// <summary>
        /// Spawns a user vehicle route based on what is in the assets lists.
        /// </summary>
        void CreateUserVehicleRoute();

        /// <summary>
        /// Spawns a traffic route based on what is in the assets lists.
        /// </summary>
        void CreateTrafficRoute(IEnumerable<TrafficVehicleInfo.Id> trafficVehicles);

        /// <summary>
        /// Deletes an EL created object.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="itemType"></param>
        /// <param name="guid"></param>
        void DeleteItem(GameObject item, TMItemType itemType, string guid = "");

        /// <summary>
        /// Shows the move gizmo on the targetObject.
        /// </summary>
        /// <param name="targetObject"></param>
        void ShowMoveGizmo(GameObject targetObject);

        /// <summary>
        /// Shows the rotation gizmo on the targetObject.
        /// </summary>
        /// <param name="targetObject"></param>
        void ShowRotationGizmo(GameObject targetObject);

        /// <summary>
        /// Shows the scale gizmo on the targetObject.
        /// </summary>
        /// <param name="targetObject"></param>
        void ShowScaleGizmo(GameObject targetObject);

        /// <summary>
        /// Creates the selected item at the position.
        /// </summary>
        /// <param name="position"></param>
        void CreateSelectedItem(Vector3 position);

        /// <summary>
        /// Returns true if an item is selected.
        /// </summary>
        /// <returns></returns>
        bool IsItemSelected();

        /// <summary>
        /// Property to set the visibility of the Gizmo.
        /// </summary>
        bool GizmoShowing { get; set; }
        /// <summary>
        /// Switches whether a click creates the selected item, as CreateSelectedItem does for a
        /// given position.
        /// </summary>
        void EnableCreateOnClick(bool enable);

        /// <summary>
        /// The options panel top the right used for add remove items.
        /// </summary>
        PanelController ItemOptionsPanel { get; set; }
        void HideItemOptionsPanel();

        /// <summary>
        /// Executes an editor command.
        /// </summary>
        /// <param name="command"></param>
        void Execute(TMCommand.ITMCommand command);

        /// <summary>
        /// Undoes the last executed command.
        /// </summary>
        void Undo();

        /// <summary>
        /// Redoes the last undone command.
        /// </summary>
        void Redo();
    }
}
