/*
 * Serializable data for a list of rearviews, each with a name and two angle ranges, plus a helper
 * that resets every entry to fixed defaults.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VehicleDynamics {
    public class RearviewSetting {

        [System.Serializable]
        public class Settings {
            public bool hasElements => rearviewList != null && rearviewList.Count > 0;

            public List<Rearview> rearviewList = new List<Rearview>();
            
            public void SetDefaultValues()
            {
                foreach (var rearview in rearviewList) {
                    // IndexOf returns the first position of that instance, so an entry listed
                    // twice gets the same name.
                    rearview.name = string.Format("Rearview {0}", rearviewList.IndexOf(rearview));
                    // The correct range is ±3 on x and y; the random-cap range is -6..7 on x and
                    // -10..9 on y; z stays 0.
                    rearview.rearviewCorrectAngles.minValue = new Vector3(-3f, -3f, 0f);
                    rearview.rearviewCorrectAngles.maxValue = new Vector3(3f, 3f, 0f);
                    rearview.rearviewRandomCapAngles.minValue = new Vector3(-6f, -10f, 0f);
                    rearview.rearviewRandomCapAngles.maxValue = new Vector3(7, 9, 0f);
                }
            }
        }

        [System.Serializable]
        public class Rearview {
            [SerializeField] public string name;

            [SerializeField] public RearviewAngles rearviewCorrectAngles  = new RearviewAngles();
            [SerializeField] public RearviewAngles rearviewRandomCapAngles = new RearviewAngles();

            [System.Serializable]
            public class RearviewAngles {
                public Vector3 minValue;
                public Vector3 maxValue;
            }
        }
    }
}
