// Stand-in for the namespace UnityEngine.Assertions (Unity engine): src/ imports it but calls none of
// its assertions, so Assert is here only for the namespace to exist.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
