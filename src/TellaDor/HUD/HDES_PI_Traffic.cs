/*
 * Holds traffic event buttons: a restore button, incident buttons, pedestrian, animal and bike
 * buttons, a train button, and overtaking and traffic jam buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_Traffic : AbstractHComponentDescriptor
    {
        // Traffic Events
        public Selectable RestoreSelectable;
        public Selectable AccidentSelectable;
        public Selectable DamagedVehicleSelectable;
        public Selectable EmergencyVehicleSelectable;

        /// <summary>
        /// Road user obstacles: one pedestrian, four animals and a bike.
        /// </summary>
        public Selectable PedestrianSelectable;
        public Selectable PigSelectable;
        public Selectable DogSelectable;
        public Selectable BikeSelectable;
        public Selectable CowSelectable;
        public Selectable HorseSelectable;

        public Selectable TrainSelectable;

        public Selectable OvertakingSelectable;
        public Selectable TrafficJamSelectable;
    }
}
