/*
 * Contract for a 2D plane slider controller: handle, transform and epsilon updates, plus mapping a
 * Shape2DExtentPoint to a Vector2.
 */
using UnityEngine;

namespace RTG
{
    public interface IGizmoPlaneSlider2DController
    {
        void UpdateHandles();
        void UpdateTransforms();
        void UpdateEpsilons();

        Vector2 GetRealExtentPoint(Shape2DExtentPoint extentPt);
    }
}
