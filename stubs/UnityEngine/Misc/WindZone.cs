// Stand-in for UnityEngine.WindZone (Unity engine): src/ only names the component; no wind blows here.
namespace UnityEngine
{
    public class WindZone : Component
    {
    }
}
