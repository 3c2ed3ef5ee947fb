/*
 * Instantiates wheel objects at the descriptor's pivots and gives their renderers shader offsets
 * for texture variation. InitializeCreator runs once per descriptor: it picks one random row
 * shared by every pivot flagged for random placement, spawns the chosen prefab under each pivot,
 * then SetSettings writes the material properties.
 */
using System.Collections.Generic;
using TellaDor.SimulatorModes;
using UnityEngine;

public class WheelPivotCreator : DescriptorCreators<WheelsPivotDescriptor, WheelPivotCreator>, IDescriptorCreators
{
    private List<GameObject> _gos = new List<GameObject>();

    private const int MaxPos = 4;
    private int _positionX = 1;

    public override void InitializeCreator(Mode mode)
    {
        if (_initialized || Descriptor.IsInitialized)
        {
            Debug.LogWarning($"El descriptor {Descriptor} de {Descriptor.gameObject} se está intentando inicializar y ya está inicializado");
            return;
        }

        _initialized = Descriptor.IsInitialized = true;
        _gos.Clear();

        // Random.Range with ints excludes the upper bound, so the row is 0 to 3.
        int randomY = UnityEngine.Random.Range(0, MaxPos);

        for (int i = 0; i < Descriptor.TransformPivots.Length; i++)
        {
            if (Descriptor.TransformPivots[i].RandomPositionEnable)
            {
                Descriptor.TransformPivots[i].ObjectPositionY = randomY;
            }

            VehicleTextureDescriptor.MyList seccion = Descriptor.TransformPivots[i];

            // Nothing is spawned when the prefab list is null or empty, which also skips
            // SetSettings.
            if (!(Descriptor.GosToInstiantate is null) && Descriptor.GosToInstiantate.Count > 0)
            {
                _gos.Add(UnityEngine.Object.Instantiate(Descriptor.GosToInstiantate[seccion.GoToInstantiate], 
                    seccion.TransformPivot));

            }
        }


        if (_gos.Count > 0)
        {
            SetSettings();

        }
    }

    
    public void SetSettings()
    {
        MaterialPropertyBlock _properties = new MaterialPropertyBlock();
        for (int i = 0; i < Descriptor.TransformPivots.Length; i++)
        {
            // Indexes _gos by pivot, so one spawned object per pivot is expected here.
            Renderer _render = _gos[i].GetComponent<Renderer>();
            if (_render)
            {
                _render.GetPropertyBlock(_properties);
                //Y is change by random
                _properties.SetVector("_Offset", WheelsPivotDescriptor.OffsetTextures.OffsetY);

                // The column is fixed at 1 while the row comes from the pivot; e.g. a random row
                // of 2 sends (1, 2).
                _properties.SetVector("_RandomValue", new Vector2(_positionX, 
                    Descriptor.TransformPivots[i].ObjectPositionY));
                _render.SetPropertyBlock(_properties);
            }

        }
    }
    

}
