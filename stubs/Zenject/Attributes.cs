// Stand-in for Zenject's injection attributes: [Inject] and [InjectOptional], with Id and Optional,
// on constructors, fields, properties, methods and parameters.
using System;

namespace Zenject
{
    /// <summary>
    /// Zenject's attribute base also carries a Source setting, which is absent here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public abstract class InjectAttributeBase : Attribute
    {
        public bool Optional { get; set; }

        public object Id { get; set; }
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class InjectAttribute : InjectAttributeBase
    {
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class InjectOptionalAttribute : InjectAttributeBase
    {
        public InjectOptionalAttribute()
        {
            Optional = true;
        }
    }
}
