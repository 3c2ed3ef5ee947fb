// Stand-in for EPOOutline.Outlinable (Easy Performant Outline): src/ only imports the namespace
// (TellaDor/Services/EnvironmentService/FogModifier.cs), so it holds just the outlined-object component.
using UnityEngine;

namespace EPOOutline
{
    public class Outlinable : MonoBehaviour
    {
    }
}
