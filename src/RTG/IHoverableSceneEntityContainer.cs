/*
 * Exposes one read-only flag telling whether the container has a hovered scene entity.
 */
namespace RTG
{
    public interface IHoverableSceneEntityContainer
    {
        bool HasHoveredSceneEntity { get; }
    }
}
