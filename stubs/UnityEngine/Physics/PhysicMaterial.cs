// Stand-in for UnityEngine.PhysicMaterial (Unity engine): a physics material asset, known by its name
// (src/ compares and looks materials up; it reads none of their friction values).
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
    }
}
