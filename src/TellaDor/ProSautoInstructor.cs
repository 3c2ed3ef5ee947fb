/*
 * Instructor type that adds nothing to BaseInstructor; its constructor only chains to the base
 * one.
 */
using TellaDor;
using TellaDor.Enumerates.Products;
using UnityEngine;

namespace TellaDor
{
    public class ProSautoInstructor : BaseInstructor
    {
      public ProSautoInstructor()
            : base()
        {
            
        }
    }
}
