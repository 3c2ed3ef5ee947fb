// Stand-in for PlayMaker's FSM variables (HutongGames.PlayMaker): named values that an FSM's actions share.
// An action's field and the FSM's variable of that name are the same object, so what one action sets, the
// others and FsmVariables read back.
using System;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        public string Name { get; set; }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value { get; set; }

        public static implicit operator FsmFloat(float value)
        {
            return new FsmFloat { Value = value };
        }
    }

    public class FsmInt : NamedVariable
    {
        public int Value { get; set; }

        public static implicit operator FsmInt(int value)
        {
            return new FsmInt { Value = value };
        }
    }

    public class FsmBool : NamedVariable
    {
        public bool Value { get; set; }
    }

    public class FsmString : NamedVariable
    {
        public string Value { get; set; } = "";
    }

    public class FsmObject : NamedVariable
    {
        public UnityEngine.Object Value { get; set; }
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value { get; set; }
    }

    public class FsmVector2 : NamedVariable
    {
        public Vector2 Value { get; set; }
    }

    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value { get; set; }
    }

    public class FsmQuaternion : NamedVariable
    {
        public Quaternion Value { get; set; } = Quaternion.identity;
    }

    public class FsmEnum : NamedVariable
    {
        public Enum Value { get; set; }

        public static implicit operator FsmEnum(Enum value)
        {
            return new FsmEnum { Value = value };
        }
    }

    // A reference to a variable of any kind by its name (an action's "variable" field), or a string or object value
    // set in the editor (a parameter of Call Method).
    public class FsmVar
    {
        public string variableName;

        public string stringValue;

        public UnityEngine.Object objectReference;

        // The FSM's variable that the value is read from when useVariable is set (an object variable here).
        public bool useVariable;

        public NamedVariable NamedVar { get; set; }

        public object GetValue()
        {
            if (useVariable && NamedVar is FsmObject variable)
            {
                return variable.Value;
            }
            return objectReference != null ? objectReference : stringValue;
        }
    }

    public class FsmVariables
    {
        // The variables that every FSM shares.
        public static FsmVariables GlobalVariables { get; } = new FsmVariables();

        public FsmObject[] ObjectVariables { get; set; } = new FsmObject[0];

        public FsmString[] StringVariables { get; set; } = new FsmString[0];

        public FsmGameObject[] GameObjectVariables { get; set; } = new FsmGameObject[0];

        // Get* looks in these variables, then in the global ones, and gives a new variable of that name when
        // there is none; Find* looks only here and gives null.
        public FsmObject GetFsmObject(string name)
        {
            var found = ObjectVariables.FirstOrDefault(v => v.Name == name);
            if (found == null && this != GlobalVariables)
            {
                found = GlobalVariables.ObjectVariables.FirstOrDefault(v => v.Name == name);
            }
            return found ?? new FsmObject { Name = name };
        }

        public FsmString FindFsmString(string name)
        {
            return StringVariables.FirstOrDefault(v => v.Name == name);
        }

        internal bool Holds(object variable)
        {
            return Array.IndexOf(ObjectVariables, variable) >= 0 || Array.IndexOf(StringVariables, variable) >= 0 || Array.IndexOf(GameObjectVariables, variable) >= 0;
        }
    }
}
