/*
 * Holds a license points label and a list of bar objects that starts empty rather than null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_DriverLicensePanel : AbstractHComponentDescriptor
    {
        public Text licensePoints;
        public List<GameObject> bars = new List<GameObject>();
    }
}
