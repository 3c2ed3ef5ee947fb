// Stand-in for AGXUnity.IO.Uuid (AGX Dynamics for Unity): the component that holds a GameObject's agx.Uuid.
using UnityEngine;

namespace AGXUnity.IO
{
    public class Uuid : MonoBehaviour
    {
        public agx.Uuid Native { get; set; }
    }
}
