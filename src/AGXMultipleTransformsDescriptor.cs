/*
 * Holds a serialized list of transforms to be solved together; Start does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class AGXMultipleTransformsDescriptor : MonoBehaviour
{
    
    [SerializeField]
    [Tooltip("Multiple object that must be solved together")]
    public List<Transform> Transforms;
    void Start()
    {
      
    }
}
