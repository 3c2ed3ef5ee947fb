using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pivots where a creator instantiates a texture-atlas model (plates, wheels) and the atlas position (row) each one shows.
/// </summary>
public class VehicleTextureDescriptor : BaseDescriptor
{
    [Serializable]
    public class MyList
    {
        public Transform TransformPivot;
        public int GoToInstantiate;
        public bool RandomPositionEnable;
        public int ObjectPositionY;
    }

    [SerializeField]
    private MyList[] transformPivots = new MyList[0];

    [SerializeField]
    private List<GameObject> gosToInstiantate = new List<GameObject>();

    public MyList[] TransformPivots
    {
        get { return transformPivots; }
        set { transformPivots = value; }
    }

    public List<GameObject> GosToInstiantate
    {
        get { return gosToInstiantate; }
        set { gosToInstiantate = value; }
    }
}
