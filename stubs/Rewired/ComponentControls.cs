// Stand-in for Rewired.ComponentControls (Rewired): src/ only imports the namespace, so it holds just the
// base class of Rewired's on-screen controls.
using UnityEngine;

namespace Rewired.ComponentControls
{
    public abstract class ComponentControl : MonoBehaviour
    {
    }
}
