/*
 * Collects MaterialDescriptor components under an object and builds one MaterialCreator for each
 * at Start. SetProperties re-runs InitializeCreator on every creator in Simulation mode. Callers
 * change descriptor values first and then call it.
 */
using System.Collections.Generic;

using UnityEngine;

using TellaDor.Graphics;
using TellaDor.SimulatorModes;


public class MaterialsGroupDescriptor : MonoBehaviour
{
    public List<MaterialDescriptor> MaterialsGroup;

    List<MaterialCreator> materialsCreatorGroup = new List<MaterialCreator>();

    private void Start()
    {
        // Descriptors found on this object and its children are added to the list set in the
        // inspector, not put in its place.
        MaterialsGroup.AddRange(gameObject.GetComponentsInChildren<MaterialDescriptor>());

        for (int i = 0; i < MaterialsGroup.Count; i++)
        {
            materialsCreatorGroup.Add(DescriptorCreators<MaterialDescriptor, MaterialCreator>.CreateWithDescriptor(MaterialsGroup[i]));
        }
    }

    public void SetProperties()
    {
        // Before Start the creator list is empty, so this loop does nothing.
        for (int i = 0; i < materialsCreatorGroup.Count; i++)
        {
            materialsCreatorGroup[i].InitializeCreator(Mode.Simulation);
        }
    }

    private void OnDestroy()
    {
        MaterialsGroup.Clear();
        MaterialsGroup = null;

        materialsCreatorGroup.Clear();
        materialsCreatorGroup = null;
    }
}
