/*
 * Unity component exposing a nested Zenject factory that creates instances of it.
 */
using UnityEngine;
using Zenject;

namespace RouteCreator
{
    public class EditFreeRoutesCanvas : MonoBehaviour
    {
        public class EditFreeRouteCanvasFactory : Factory<EditFreeRoutesCanvas>
        { }
    }
}
