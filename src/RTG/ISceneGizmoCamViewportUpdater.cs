/*
 * Single-method contract whose Update receives the RTSceneGizmoCamera it works on.
 */
namespace RTG
{
    public interface ISceneGizmoCamViewportUpdater
    {
        void Update(RTSceneGizmoCamera sceneGizmoCamera);
    }
}
