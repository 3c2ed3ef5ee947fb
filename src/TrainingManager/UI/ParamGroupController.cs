/*
 * Each time this object is enabled, hides every listed parameter group with no active
 * ToggleGroupController or AdvancedVehicleConfig on or below it, since GetComponentInChildren
 * skips inactive objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TrainingManager.UI
{
    public class ParamGroupController : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> paramGroups;

        private void OnEnable()
        {
            foreach (GameObject paramGroup in paramGroups)
            {
                if(paramGroup.GetComponentInChildren<ToggleGroupController>() == null && paramGroup.GetComponentInChildren<AdvancedVehicleConfig>() == null)
                    paramGroup.SetActive(false);
            }
        }
    } 
}
