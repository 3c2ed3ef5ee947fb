// Stand-in for PlayMaker's action attributes (HutongGames.PlayMaker): editor hints on actions and their
// fields; they hold what they are given and change nothing at run time.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// Only Color is declared; PlayMaker's ActionCategory has many more values.
    /// </summary>
    public enum ActionCategory
    {
        Color
    }

    /// <summary>
    /// PlayMaker's UIHint has many more values than these six.
    /// </summary>
    public enum UIHint
    {
        Variable,
        FsmEvent,
        FsmString,
        FsmBool,
        FsmObject,
        AnimatorParameter
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category)
        {
            Category = category;
        }

        public ActionCategoryAttribute(ActionCategory category)
        {
            Category = category.ToString();
        }

        public string Category { get; private set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint)
        {
            Hint = hint;
        }

        public UIHint Hint { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ObjectTypeAttribute : Attribute
    {
        public ObjectTypeAttribute(Type objectType)
        {
            ObjectType = objectType;
        }

        public Type ObjectType { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionSectionAttribute : Attribute
    {
        public ActionSectionAttribute(string section)
        {
            Section = section;
        }

        public string Section { get; private set; }
    }
}
