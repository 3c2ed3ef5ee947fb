/*
 * Per-item store of Variables keyed by definition id. A write looks up the Variable for a
 * definition, creates it on first write, checks its type, then applies a setter lambda. A read
 * looks it up, checks the type against the requested result type and applies a getter. Remove,
 * CopyFrom and the IdCollection overrides keep the list in step with the definitions.
 */
using System;
using System.Linq;
using UnityEngine;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class VariableValues : IdCollection<Variable>
    {
        #region GetVariable

        public Variable GetByDefinition(VariableDefinition definition)
        {
            return GetById(definition.id);
        }

        /// <summary>
        /// Returns null when no variable has this id; the first match wins.
        /// </summary>
        public Variable GetById(int id)
        {
            return this.FirstOrDefault(var => var.Id == id);
        }

        /// <summary>
        /// Add a Variable
        /// </summary>
        public Variable Create(VariableDefinition definition)
        {
            // The new variable takes the definition's id and type, with all values at their
            // defaults.
            var variable = new Variable(definition.id);
            variable.SetType(definition.VarType);
            AddUnique(variable);
            return variable;
        }

        /// <summary>
        /// Does nothing for an unknown id; otherwise Variable.SetType resets the value.
        /// </summary>
        public void SetType(int id, VariableDefinition.VariableType varType)
        {
            if (Exists(id))
            {
                GetById(id).SetType(varType);
            }
        }

        #endregion

        #region WriteVariable

        /// <summary>
        /// Each Write overload pairs a setter lambda with the value's type. The Variable overloads
        /// need a non-null variable; the definition overloads find or create one.
        /// </summary>
        public void Write(VariableDefinition definition, int value)
        {
            var action = new Action<Variable, int>((v, x) => v.IntValue = x);
            Write(definition, action, value);
        }

        public void Write(Variable var, int value)
        {
            var action = new Action<Variable, int>((v, x) => v.IntValue = x);
            Write(var, action, value);
        }

        public void Write(VariableDefinition definition, float value)
        {
            var action = new Action<Variable, float>((v, x) => v.FloatValue = x);
            Write(definition, action, value);
        }

        public void Write(Variable var, float value)
        {
            var action = new Action<Variable, float>((v, x) => v.FloatValue = x);
            Write(var, action, value);
        }

        public void Write(VariableDefinition definition, string value)
        {
            var action = new Action<Variable, string>((v, x) => v.StringValue = x);
            Write(definition, action, value);
        }

        public void Write(Variable var, string value)
        {
            var action = new Action<Variable, string>((v, x) => v.StringValue = x);
            Write(var, action, value);
        }

        public void Write(VariableDefinition definition, bool value)
        {
            var action = new Action<Variable, bool>((v, x) => v.BoolValue = x);
            Write(definition, action, value);
        }

        public void Write(Variable var, bool value)
        {
            var action = new Action<Variable, bool>((v, x) => v.BoolValue = x);
            Write(var, action, value);
        }

        /// <summary>
        /// T is UnityEngine.Object here, so only Object-typed variables accept it.
        /// </summary>
        public void Write(VariableDefinition definition, UnityEngine.Object value)
        {
            var action = new Action<Variable, UnityEngine.Object>((v, x) => v.ObjectValue = x);
            Write(definition, action, value);
        }

        public void Write(Variable var, UnityEngine.Object value)
        {
            var action = new Action<Variable, UnityEngine.Object>((v, x) => v.ObjectValue = x);
            Write(var, action, value);
        }

        /// <summary>
        /// Tag variables hold no value. T is object and the setter is null, so this only ensures a
        /// Tag variable exists, and it throws for any other type.
        /// </summary>
        public void Write(VariableDefinition definition)
        {
            Write<object>(definition, null, null);
        }

        private void Write<T>(VariableDefinition definition, Action<Variable, T> setAction, T value)
        {
            // The variable is added before the type check, so a mismatched write throws but leaves
            // the new variable in the list.
            var var = GetByDefinition(definition) ?? Create(definition);
            Write(var, setAction, value);
        }

        private void Write<T>(Variable var, Action<Variable, T> setAction, T value)
        {
            var.CheckType(value);

            // Null only on the tag path, where there is nothing to store.
            if (setAction != null)
            {
                setAction(var, value);
            }
        }

        /// <summary>
        /// Check if a Value exists
        /// </summary>
        public bool Exists(VariableDefinition definition)
        {
            return Exists(definition.id);
        }

        public bool Exists(int id)
        {
            return this.Any(value => value.Id == id);
        }

        #endregion

        #region ReadVariable

        /// <summary>
        /// For an unknown id, GetById returns null and the type check throws
        /// NullReferenceException, whereas the definition overloads throw VehicleDatabaseException.
        /// </summary>
        public int ReadInt(int variableId)
        {
            return ReadInt(GetById(variableId));
        }

        public int ReadInt(Variable var)
        {
            var getValue = new Func<Variable, int>(x => x.IntValue);

            return Read(var, getValue);
        }

        public int ReadInt(VariableDefinition definition)
        {
            var getValue = new Func<Variable, int>(x => x.IntValue);

            return Read(definition, getValue);
        }

        public float ReadFloat(int variableId)
        {
            return ReadFloat(GetById(variableId));
        }

        public float ReadFloat(Variable var)
        {
            var getValue = new Func<Variable, float>(x => x.FloatValue);

            return Read(var, getValue);
        }

        public float ReadFloat(VariableDefinition definition)
        {
            var getValue = new Func<Variable, float>(x => x.FloatValue);

            return Read(definition, getValue);
        }

        public string ReadString(int variableId)
        {
            return ReadString(GetById(variableId));
        }

        public string ReadString(Variable var)
        {
            var getValue = new Func<Variable, string>(x => x.StringValue);

            return Read(var, getValue);
        }

        public string ReadString(VariableDefinition definition)
        {
            var getValue = new Func<Variable, string>(x => x.StringValue);

            return Read(definition, getValue);
        }

        public bool ReadBool(int variableId)
        {
            return ReadBool(GetById(variableId));
        }

        public bool ReadBool(Variable var)
        {
            var getValue = new Func<Variable, bool>(x => x.BoolValue);

            return Read(var, getValue);
        }

        public bool ReadBool(VariableDefinition definition)
        {
            var getValue = new Func<Variable, bool>(x => x.BoolValue);

            return Read(definition, getValue);
        }

        public UnityEngine.Object ReadObject(int variableId)
        {
            return ReadObject(GetById(variableId));
        }

        public UnityEngine.Object ReadObject(Variable var)
        {
            var getValue = new Func<Variable, UnityEngine.Object>(x => x.ObjectValue);

            return Read(var, getValue);
        }

        public UnityEngine.Object ReadObject(VariableDefinition definition)
        {
            var getValue = new Func<Variable, UnityEngine.Object>(x => x.ObjectValue);

            return Read(definition, getValue);
        }

        /// <summary>
        /// The message uses Item.ToString, giving for example: Id: 3 Name: Speed has not been
        /// written.
        /// </summary>
        private T Read<T>(VariableDefinition definition, Func<Variable, T> getValue)
        {
            var var = GetByDefinition(definition);

            if (var != null)
            {
                return Read(var, getValue);
            }

            throw new VehicleDatabaseException(string.Format("{0} has not been written", definition));
        }

        /// <summary>
        /// No read method uses T = object, so these overloads cannot read Tag variables.
        /// </summary>
        private T Read<T>(Variable var, Func<Variable, T> getValue)
        {
            // typeof(T) is the requested return type, so ReadFloat on an Int variable throws
            // rather than converting.
            var.CheckType(typeof(T));
            return getValue(var);
        }

        #endregion

        #region Remove

        public void Remove(VariableDefinition definition)
        {
            Remove(definition.id);
        }

        /// <summary>
        /// Removing an absent id does nothing. The inner call goes to the list's own Remove, since
        /// a Variable fits neither overload here.
        /// </summary>
        public void Remove(int id)
        {
            if (Exists(id))
            {
                Remove(GetById(id));
            }
        }

        #endregion

        #region Utils

        /// <summary>
        /// Rebuilds the list from copies made by the Variable copy constructor, so later edits to
        /// the Variables on either side stay separate.
        /// </summary>
        public override void CopyFrom(ListWrapper<Variable> other)
        {
            list.Clear();

            foreach (var variable in other)
            {
                list.Add(new Variable(variable));
            }
        }

        /// <summary>
        /// Lazy; reflects the list as it is when enumerated.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<int> GetIds()
        {
            return this.Select(var => var.Id);
        }

        public override int GetIdByIndex(int index)
        {
            return this[index].Id;
        }

        /// <summary>
        /// Items that are not VariableDefinitions are ignored silently.
        /// </summary>
        public override void AddIdFromItem(Item item)
        {
            var definition = item as VariableDefinition;

            if (definition != null)
            {
                Create(definition);
            }
        }

        public override bool ExistsId(int id)
        {
            return Exists(id);
        }

        /// <summary>
        /// Returns false, with no change, when some variable already has the item's id.
        /// </summary>
        public override bool SetUniqueIdFromItem(int index, Item item)
        {
            if (Exists(item.id))
                return false;

            SetIdFromItem(index, item);
            return true;
        }

        /// <summary>
        /// Unlike AddIdFromItem, this casts directly, so a non-definition throws
        /// InvalidCastException. SetDefinition retypes the variable and resets its value.
        /// </summary>
        public override void SetIdFromItem(int index, Item item)
        {
            var definition = (VariableDefinition)item;
            var variable = this[index];
            if (variable != null)
            {
                variable.SetDefinition(definition);
            }
        }

        #endregion
    }
}
