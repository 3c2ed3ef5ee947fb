/*
 * Item that declares a variable and its type; each item stores the matching value as a Variable
 * with the same id.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class VariableDefinition : Item
    {
        public enum VariableType
        {
            Float,
            Int,
            String,
            Bool,
            Tag,
            Object
        }

        [UnityEngine.SerializeField]
        private VariableType varType;

        /// <summary>
        /// Setting this alone leaves stored values untouched; UserData.ChangeVariableType also
        /// retypes them.
        /// </summary>
        public VariableType VarType
        {
            get { return varType; }
            set { varType = value; }
        }
    }
}
