using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main mesh of a vehicle's model and the skins (material sets) it can wear.
/// </summary>
[DisallowMultipleComponent]
public class VehicleMeshDescriptor : BaseVehicleDescriptor
{
    [Serializable]
    public class Skin
    {
        public enum Id
        {
        }

        public Id id;
        public Material[] materials;
    }

    public SkinnedMeshRenderer mainSkinnedMesh;

    public List<Skin> skins = new List<Skin>();

    public Skin CurrentSkin { get; private set; }

    /// <summary>
    /// Puts on the main mesh the materials of the skin with that id.
    /// </summary>
    public void SetSkinById(Skin.Id id)
    {
        Skin skin = skins.Find(s => s.id == id);
        if (ObjectUtil.IsNull(skin))
        {
            Debug.LogWarning(string.Format("VehicleMeshDescriptor: {0} has no skin {1}", name, id));
            return;
        }

        mainSkinnedMesh.sharedMaterials = skin.materials;
        CurrentSkin = skin;
    }
}
