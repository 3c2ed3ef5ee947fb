using System;

namespace TellaDor.Services
{
    /// <summary>
    /// Define a method visible in Design mode
    /// </summary>
    public class ExposedInDesignMode : Attribute
    {

        /// <summary>
        /// Empty constructor
        /// </summary>
        public ExposedInDesignMode()
        {

        }

        /// <summary>
        /// Stores a name for the marked member; the parameterless constructor leaves declaredName
        /// null.
        /// </summary>
        public ExposedInDesignMode( String declaredName)
        {
            this.declaredName = declaredName;
        }

        public String declaredName { get; set;}
    }
}
