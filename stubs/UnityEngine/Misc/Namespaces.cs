// Stand-in for the namespaces UnityEngine.Animations and UnityEngine.Windows (Unity engine): src/ imports
// them but uses none of their types, so one type of each is here only for the namespace to exist.
using System;

namespace UnityEngine.Animations
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class NotKeyableAttribute : Attribute
    {
    }
}

namespace UnityEngine.Windows
{
    public static class Crypto
    {
    }
}
