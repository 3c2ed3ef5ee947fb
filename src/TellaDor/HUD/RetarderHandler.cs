/*
 * Shows the retarder logo, five level images and a torque icon from integer levels, hiding each
 * image through its alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class RetarderHandler
    {
        private HDES_TP_Retarder _descriptor;

        public RetarderHandler(HDES_TP_Retarder descriptor)
        {
            _descriptor = descriptor;
        }

        /// <summary>
        /// Level ret lights the logo and entries 0 to ret-1: ret 3 shows three, ret 7 shows all
        /// five, and 0 or less hides all. A non-empty RetarderLevels array is read at indices 0 to
        /// 4.
        /// </summary>
        internal void SetRetarder(int ret)
        {
            if (ObjectUtil.IsNotNull(_descriptor.RetarderLogo))
            {
                SetActive(_descriptor.RetarderLogo, ret >= 1);
            }

            if (_descriptor.RetarderLevels.Length > 0)
            {
                SetActive(_descriptor.RetarderLevels[0], ret >= 1);
                SetActive(_descriptor.RetarderLevels[1], ret >= 2);
                SetActive(_descriptor.RetarderLevels[2], ret >= 3);
                SetActive(_descriptor.RetarderLevels[3], ret >= 4);
                SetActive(_descriptor.RetarderLevels[4], ret >= 5);
            }
        }

        /// <summary>
        /// Clears the same images that SetRetarder touches and leaves the torque icon unchanged.
        /// </summary>
        internal void ShutDownRetarder()
        {
            if (ObjectUtil.IsNotNull(_descriptor.RetarderLogo))
            {
                SetActive(_descriptor.RetarderLogo, false);
            }

            if (_descriptor.RetarderLevels.Length > 0)
            {
                SetActive(_descriptor.RetarderLevels[0], false);
                SetActive(_descriptor.RetarderLevels[1], false);
                SetActive(_descriptor.RetarderLevels[2], false);
                SetActive(_descriptor.RetarderLevels[3], false);
                SetActive(_descriptor.RetarderLevels[4], false);
            }
        }

        /// <summary>
        /// Skipped when the descriptor has no torque image.
        /// </summary>
        internal void SetRetarderTorque(bool v)
        {
            if (ObjectUtil.IsNotNull(_descriptor.RetarderTorque))
            {
                SetActive(_descriptor.RetarderTorque, v);
            }
        }

        public void SetActive(Graphic graphic, bool set)
        {
            Color c = graphic.color;
            c.a = set ? 1 : 0;
            graphic.color = c;
        }
    }
}
