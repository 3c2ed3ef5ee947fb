// Stand-in for Odin Inspector's attributes (Sirenix.OdinInspector): they only describe how the inspector
// draws a member or a class; they hold what they are given and change nothing at run time.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class TitleAttribute : Attribute
    {
        public TitleAttribute(string title)
        {
            Title = title;
        }

        public string Title { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class InfoBoxAttribute : Attribute
    {
        public InfoBoxAttribute(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ShowOdinSerializedPropertiesInInspectorAttribute : Attribute
    {
    }
}
