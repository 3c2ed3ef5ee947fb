/*
 * Base for a parameter with an integer id and a string value whose storage subclasses provide.
 * GetValue converts that string to the requested type, and SetValue converts any value back to a
 * string.
 */
using UnityEngine;
namespace TellaDor
{
    [System.Serializable()]
    public abstract class BasicParameterValue
    {
        public int id;

        public abstract string value { get; set; }

        public BasicParameterValue(int id, string value)
        {
            this.id = id;
            // This calls the subclass's setter before the subclass constructor body has run.
            this.value = value;
        }

        public T GetValue<T>()
        {
            // An empty or null value is read as "0", so GetValue<int>() gives 0.
            return string.IsNullOrEmpty(value) ? (T)System.Convert.ChangeType("0", System.Type.GetTypeCode(typeof(T))) : (T)System.Convert.ChangeType(this.value, System.Type.GetTypeCode(typeof(T)));
        }

        public void SetValue(object value)
        {
            this.value = (string)System.Convert.ChangeType(value, System.Type.GetTypeCode(typeof(string)));
        }
    }
}
