// Stand-in for the DynamicWater native plugin and its wrapper (DynamicWaterNative, DynamicWaterNativeWrapper):
// src/ only imports the two namespaces (WindshieldManager.cs, DebugEnvironmentService.cs) and calls nothing
// in them, so each holds one empty class for the namespace to exist; there is no native library here.
namespace DynamicWaterNative
{
    public static class DynamicWaterPlugin
    {
    }
}

namespace DynamicWaterNativeWrapper
{
    public static class DynamicWaterWrapper
    {
    }
}
