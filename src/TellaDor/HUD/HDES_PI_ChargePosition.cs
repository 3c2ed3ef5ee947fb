/*
 * Holds charge position buttons for three axes, longitudinal, vertical and lateral, with three
 * buttons on each axis, plus a category object for each axis.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_PI_ChargePosition : AbstractHComponentDescriptor
    {
        public Selectable LongitudinalChargeFrontalButton;
        public Selectable LongitudinalChargeCenterButton;
        public Selectable LongitudinalChargeBackButton;

        public Selectable VerticalChargeTopButton;
        public Selectable VerticalChargeBottomButton;
        public Selectable VerticalChargeUniformButton;

        public Selectable LateralChargeRightButton;
        public Selectable LateralChargeLeftButton;
        public Selectable LateralChargeCenterButton;

        /// <summary>
        /// The category objects are GameObjects, so a whole axis section can be shown or hidden by
        /// activating or deactivating it.
        /// </summary>
        public GameObject LongitudinalChargeCategory;
        public GameObject VerticalChargeCategory;
        public GameObject LateralChargeCategory;
    }
}
