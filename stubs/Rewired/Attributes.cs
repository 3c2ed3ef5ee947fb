// Stand-in for Rewired's attributes (Rewired): ActionIdProperty shows an int field as a list of actions in
// the inspector; Rewired.Dev.ActionIdFieldInfo describes each constant of a generated action-id class.
using System;
using UnityEngine;

namespace Rewired
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdPropertyAttribute : PropertyAttribute
    {
        public ActionIdPropertyAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}

namespace Rewired.Dev
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfoAttribute : Attribute
    {
        public string categoryName;
        public string friendlyName;
    }
}
