/*
 * Definition collection whose Create also sets the type; the id is unique only among definitions,
 * and the name starts at VariableDefinition0.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class VariableDefinitionCollection : DatabaseCollection<VariableDefinition>
    {
        public VariableDefinition Create(VariableDefinition.VariableType type)
        {
            var item = base.Create();
            item.VarType = type;
            return item;
        }
    }
}
