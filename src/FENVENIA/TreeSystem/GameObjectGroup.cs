using System.Collections.Generic;
using UnityEngine;

namespace FENVENIA.TreeSystem
{
    /// <summary>
    /// Clase que acumula un conjunto de objetos
    /// para calcular propiedades como centro o radios minimos
    /// </summary>
    public class GameObjectGroup : MonoBehaviour
    {
        public List<GameObject> gos = new List<GameObject>();

        /// <summary>
        /// Calculo del centro del grupo
        /// </summary>
        /// <returns>Vector3 centro del grupo</returns>
        public Vector3 CenterOfGroup()
        {
            return CenterOfGroup(gos);
        }

        /// <summary>
        /// Calculo del radio minimo del grupo
        /// </summary>
        /// <returns>Radio minimo en Float</returns>
        public float MinRadius()
        {
            return MinRadius(gos);
        }

        /// <summary>
        /// Centro de un grupo de gameobjects
        /// </summary>
        /// <param name="gosToCheck">Lista de objetos</param>
        /// <returns>Centro del grupo en formato Vector3</returns>
        public static Vector3 CenterOfGroup(List<GameObject> gosToCheck)
        {
            // Plain average of the positions. Expects at least one object, since an empty list
            // divides by zero.
            Vector3 totalPosition = Vector3.zero;
            foreach (GameObject go in gosToCheck)
            {
                totalPosition += go.transform.position;
            }
            return totalPosition / gosToCheck.Count;
        }

        /// <summary>
        /// Radio minimo de un grupo de objetos
        /// </summary>
        /// <param name="gosToCheck">Lista de gameobjects</param>
        /// <returns>Radio minimo en Float</returns>
        public static float MinRadius(List<GameObject> gosToCheck)
        {
            // Returns the largest distance from the centre to any object, which is the radius of
            // the centred sphere that contains them all. An empty list returns float.MinValue.
            Vector3 cog = CenterOfGroup(gosToCheck);
            float maxRadius = float.MinValue;
            foreach (GameObject go in gosToCheck)
            {
                float radius = Vector3.Distance(cog, go.transform.position);
                maxRadius = radius > maxRadius ? radius : maxRadius;
            }

            return maxRadius;
        }
    }
}
