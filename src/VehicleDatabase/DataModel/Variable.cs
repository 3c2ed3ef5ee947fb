/*
 * Tagged value that holds one slot per supported kind, with varType saying which slot is
 * meaningful. Typed access through VariableValues calls CheckType first, so reading or writing a
 * slot of the wrong kind throws. Changing the type resets every slot.
 */
using System;
using UnityEngine;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class Variable
    {
        [SerializeField]
        private int id;

        [SerializeField]
        private int intValue;

        [SerializeField]
        private float floatValue;

        [SerializeField]
        private bool boolValue;

        [SerializeField]
        private string stringValue;

        [SerializeField]
        private UnityEngine.Object objectValue;

        [SerializeField]
        private VariableDefinition.VariableType varType;

        /// <summary>
        /// varType is not set here, so it keeps the enum default, Float (value 0), until SetType or
        /// SetDefinition runs.
        /// </summary>
        public Variable(int id)
        {
            this.id = id;
            SetDefault();
        }

        /// <summary>
        /// Copies each slot; objectValue is copied as a reference, so both variables point to the
        /// same Unity object.
        /// </summary>
        public Variable(Variable other)
        {
            id = other.id;

            intValue = other.intValue;
            floatValue = other.floatValue;
            stringValue = other.stringValue;
            boolValue = other.boolValue;
            objectValue = other.objectValue;

            varType = other.VarType;
        }

        /// <summary>
        /// Leaves id and varType untouched.
        /// </summary>
        private void SetDefault()
        {
            intValue = 0;
            floatValue = 0f;
            stringValue = string.Empty;
            boolValue = false;
            objectValue = null;
        }


        public int IntValue
        {
            get { return intValue; }
            set { intValue = value; }
        }

        public float FloatValue
        {
            get { return floatValue; }
            set { floatValue = value; }
        }

        public string StringValue
        {
            get { return stringValue; }
            set { stringValue = value; }
        }

        public bool BoolValue
        {
            get { return boolValue; }
            set { boolValue = value; }
        }

        public UnityEngine.Object ObjectValue
        {
            get { return objectValue; }
            set { objectValue = value; }
        }

        /// <summary>
        /// No setter: the type changes only through SetType, which also clears the values.
        /// </summary>
        public VariableDefinition.VariableType VarType
        {
            get { return varType; }
        }

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Clears the values even when the type is unchanged: an Int holding 5 reads back 0 after
        /// SetType(Int).
        /// </summary>
        public void SetType(VariableDefinition.VariableType variableType)
        {
            SetDefault();
            varType = variableType;
        }

        public void SetDefinition(VariableDefinition definition)
        {
            id = definition.id;
            SetType(definition.VarType);
        }

        /// <summary>
        /// Checks the static type T, not the runtime type of value; VariableValues passes T =
        /// object with a null value for tag writes.
        /// </summary>
        public void CheckType<T>(T value)
        {
            CheckType(typeof(T));
        }

        /// <summary>
        /// Needs an exact type match: int for Int, float for Float, string, bool, object for Tag,
        /// and UnityEngine.Object for Object. A float read of an Int variable therefore throws
        /// VehicleDatabaseException.
        /// </summary>
        public void CheckType(Type type)
        {
            if (typeof(int) == type && IsInt)
                return;
            if (typeof(float) == type && IsFloat)
                return;
            if (typeof(string) == type && IsString)
                return;
            if (typeof(bool) == type && IsBool)
                return;
            if (typeof(object) == type && IsTag)
                return;
            if (typeof(UnityEngine.Object) == type && IsObject)
                return;

            throw new VehicleDatabaseException(string.Format("Type {0} and you are triying to access a {1}", VarType, type));
        }

        public bool IsInt
        {
            get { return varType == VariableDefinition.VariableType.Int; }
        }

        public bool IsFloat
        {
            get { return varType == VariableDefinition.VariableType.Float; }
        }

        public bool IsString
        {
            get { return varType == VariableDefinition.VariableType.String; }
        }

        public bool IsBool
        {
            get { return varType == VariableDefinition.VariableType.Bool; }
        }

        public bool IsTag
        {
            get { return varType == VariableDefinition.VariableType.Tag; }
        }

        public bool IsObject
        {
            get { return varType == VariableDefinition.VariableType.Object; }
        }

        /// <summary>
        /// Tag has no value slot and falls to the default case, giving an empty string. Float and
        /// Int are formatted with the current culture.
        /// </summary>
        public string ValueToString()
        {
            switch (VarType)
            {
                case VariableDefinition.VariableType.Float: return FloatValue.ToString();
                case VariableDefinition.VariableType.Int: return IntValue.ToString();
                case VariableDefinition.VariableType.String: return StringValue;
                case VariableDefinition.VariableType.Bool: return BoolValue.ToString();
                case VariableDefinition.VariableType.Object:
                {
                    // Unity's overloaded null check also treats a destroyed object as null, which
                    // shows None.
                    return ObjectValue != null ? ObjectValue.name : "None";
                }
                default:
                    return string.Empty;
            }
        }
    }
}
