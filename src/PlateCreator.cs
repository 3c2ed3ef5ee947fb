using System.Collections.Generic;
using TellaDor.SimulatorModes;
using UnityEngine;

/// <summary>
/// Places the plate models of a vehicle on the pivots of its plate descriptor and makes each one show its plate from
/// the atlas (a random row when the pivot asks for it, the same row for all of them).
/// </summary>
public class PlateCreator : DescriptorCreators<PlateDescriptor, PlateCreator>, IDescriptorCreators
{
    private const int MaxPos = 4;
    private const int PositionX = 1;

    private readonly List<GameObject> _gos = new List<GameObject>();

    public override void InitializeCreator(Mode mode)
    {
        if (_initialized || Descriptor.IsInitialized)
        {
            Debug.LogWarning($"El descriptor {Descriptor} de {Descriptor.gameObject} se está intentando inicializar y ya está inicializado");
            return;
        }

        _initialized = Descriptor.IsInitialized = true;
        _gos.Clear();

        int randomY = Random.Range(0, MaxPos);
        foreach (VehicleTextureDescriptor.MyList pivot in Descriptor.TransformPivots)
        {
            if (pivot.RandomPositionEnable)
            {
                pivot.ObjectPositionY = randomY;
            }

            if (Descriptor.GosToInstiantate != null && Descriptor.GosToInstiantate.Count > 0)
            {
                _gos.Add(Object.Instantiate(Descriptor.GosToInstiantate[pivot.GoToInstantiate], pivot.TransformPivot));
            }
        }

        if (_gos.Count > 0)
        {
            SetSettings();
        }
    }

    /// <summary>
    /// Makes each plate model show the row of the atlas its pivot says.
    /// </summary>
    public void SetSettings()
    {
        MaterialPropertyBlock properties = new MaterialPropertyBlock();
        for (int i = 0; i < _gos.Count; i++)
        {
            Renderer plateRenderer = _gos[i].GetComponent<Renderer>();
            if (plateRenderer)
            {
                plateRenderer.GetPropertyBlock(properties);
                properties.SetVector("_Offset", PlateDescriptor.OffsetTextures.OffsetY);
                properties.SetVector("_RandomValue", new Vector2(PositionX, Descriptor.TransformPivots[i].ObjectPositionY));
                plateRenderer.SetPropertyBlock(properties);
            }
        }
    }
}
