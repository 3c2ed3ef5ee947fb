using TellaDor.Services.Registry;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public static class GameObjectUtils
    {
        /// <summary>
        /// Whether the object can be recorded in a replay (it carries a RegistrableIdentity, the obsolete ReplayIdentity's successor).
        /// </summary>
        public static bool IsReplayObject(GameObject gameObject)
        {
            return gameObject.GetComponent<RegistrableIdentity>() != null;
        }
    }
}
