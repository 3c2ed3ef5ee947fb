using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel sobre la información del alumno
    /// </summary>
    public class HDES_StudentInfo : AbstractHComponentDescriptor
    {
        public Text studentName;
        public Text age;
        public Text gender;
        public Text CS;
        public Text CIP;
        public Text zip;
        /// <summary>
        /// The photo is an Image, so it shows a Sprite, not a raw texture.
        /// </summary>
        public Image texturePhoto;
        public Image background; // Texture used for the background in other components
    }
}
