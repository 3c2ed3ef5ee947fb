// Stand-in for AGXUnity.Simulation (AGX Dynamics for Unity): the scene's one simulation component, holding the
// native agxSDK.Simulation. A plain stand-in without a solver: nothing is stepped.
using UnityEngine;

namespace AGXUnity
{
    public class Simulation : ScriptComponent
    {
        private static Simulation instance;
        private agxSDK.Simulation native;

        // The simulation component of the scene, made on a new GameObject when there is none.
        public static Simulation Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<Simulation>();
                }
                if (instance == null)
                {
                    instance = new GameObject("AGXUnity.Simulation").AddComponent<Simulation>();
                }
                return instance;
            }
        }

        public agxSDK.Simulation Native
        {
            get
            {
                if (native == null)
                {
                    native = new agxSDK.Simulation();
                }
                return native;
            }
        }
    }
}
