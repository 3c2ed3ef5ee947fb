/*
 * Scene physics modes whose values are distinct bits, UnityColliders 1 and RLD 2, so they can be
 * OR-ed together.
 */
namespace RTG
{
    public enum ScenePhysicsMode
    {
        UnityColliders = 1 << 0,
        RLD = 1 << 1
    }
}
