/*
 * Holds the Inspector-wired references for one HUD component. Nested serializable structs group
 * the Image, Text, TMP_Text and RectTransform references a display needs: per-digit LED image
 * arrays, needle pivots with value-to-rotation ranges, bars, gear readouts, timers and vehicle
 * sprites. Concrete descriptors derive from this abstract class, and components receive them as
 * IHComponentDescriptor and cast them to their own type in InitializeComponent. Awake fills
 * RootPanel from the RectTransform on the same GameObject, so subclasses that override Awake must
 * call the base. SelectedGUIElement and PreviousGUIElement are plain settable properties with no
 * logic of their own.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public abstract class AbstractHComponentDescriptor : MonoBehaviour, IHComponentDescriptor
    {
        /// <summary>
        /// Groups a category's opening image, its button and the option GameObjects shown under it;
        /// the descriptor exposes one instance through CategoryComponent.
        /// </summary>
        [Serializable]
        public struct InstructorCategoryComponent
        {
            [SerializeField]
            public Image OpeningSprite;
            [SerializeField]
            public Button CategoryButton;
            [SerializeField]
            public GameObject[] CategoryOptions;
        }
        
        /// <summary>
        /// Unlike LedTimer, each digit position here holds an array of Images rather than a single
        /// Image; the two point images are the separators between hours and minutes and between
        /// minutes and seconds.
        /// </summary>
        [Serializable]
        public struct ArrayLedTimer
        {
            public Image MinuteSecondPoints;
            public Image HourMinutePoints;
            [SerializeField]
            public Image[] NumbersTenMinute;
            public Image[] NumbersUnitMinute;
            public Image[] NumbersTenHour;
            public Image[] NumbersUnitHour;
            public Image[] NumbersTenSecond;
            public Image[] NumbersUnitSecond;
        }

        /// <summary>
        /// MinValue and MaxValue bound the range the bar represents, and BarComponents holds the
        /// images that together draw it.
        /// </summary>
        [Serializable]
        public struct Bar
        {
            /// <summary>
            /// Minimal bar value.
            /// </summary>
            public float MinValue;
            /// <summary>
            /// Greates bar value.
            /// </summary>
            public float MaxValue;
            /// <summary>
            /// Image that compose the bar visualization. activeImages
            /// </summary>
            public Image[] BarComponents;
        }

        /// <summary>
        /// Four digit positions, from thousands down to units, each an Image array, plus three
        /// RectTransform sliders tied to the unit, ten and hundred positions.
        /// </summary>
        [Serializable]
        public struct LedBikeKilometer
        {
            [SerializeField]
            public Image[] NumbersUnitThousand;
            public Image[] NumbersHundred;
            public Image[] NumbersTen;
            public Image[] NumbersUnit;
            public RectTransform UnitSlider;
            public RectTransform TenSlider;
            public RectTransform HundredSlider;
        }

        /// <summary>
        /// Same layout as LedBikeKilometer but with six digit positions, up to hundred thousands,
        /// keeping the same three sliders.
        /// </summary>
        [Serializable]
        public struct LedExtendedBikeKilometer
        {
            [SerializeField]
            public Image[] NumbersHundredThousand;
            public Image[] NumbersTenThousand;
            public Image[] NumbersUnitThousand;
            public Image[] NumbersHundred;
            public Image[] NumbersTen;
            public Image[] NumbersUnit;
            public RectTransform UnitSlider;
            public RectTransform TenSlider;
            public RectTransform HundredSlider;
        }

        /// <summary>
        /// Seven digit positions, from units up to millions, with no sliders.
        /// </summary>
        [Serializable]
        public struct LedExtendedKilometer
        {
            [SerializeField]
            public Image[] NumbersHundred;
            public Image[] NumbersTen;
            public Image[] NumbersUnit;
            public Image[] NumbersHundredThousand;
            public Image[] NumbersTenThousand;
            public Image[] NumbersUnitThousand;
            public Image[] NumbersMillion;
        }

        /// <summary>
        /// The three gear structs share the long and short arrow images and differ only in how the
        /// gear is shown: an Image array here, a TextMeshPro text in LedGearTMPText, or a legacy UI
        /// Text in LedGearText.
        /// </summary>
        [Serializable]
        public struct LedGear
        {
            public Image LongGearArrow;
            public Image ShortGearArrow;
            [SerializeField]
            public Image[] Numbers;
        }

        [Serializable]
        public struct LedGearTMPText
        {
            public Image LongGearArrow;
            public Image ShortGearArrow;
            [SerializeField]
            public TMP_Text Gear;
        }

        [Serializable]
        public struct LedGearText
        {
            public Image LongGearArrow;
            public Image ShortGearArrow;
            [SerializeField]
            public Text Gear;
        }

        /// <summary>
        /// Three digit positions, hundreds to units, plus a separate image for the kilometre unit.
        /// </summary>
        [Serializable]
        public struct LedKilometer
        {
            public Image KilometerUnit;
            [SerializeField]
            public Image[] NumbersHundred;
            public Image[] NumbersTen;
            public Image[] NumbersUnit;
        }

        /// <summary>
        /// Three integer positions plus one decimal position, separated by the DecimalPoint image.
        /// </summary>
        [Serializable]
        public struct LedLitres
        {
            public Image DecimalPoint;
            [SerializeField]
            public Image[] NumbersHundred;
            public Image[] NumbersTen;
            public Image[] NumbersUnit;
            public Image[] NumbersDecimal;
        }

        /// <summary>
        /// Four digit positions plus a point image and an RPM indicator image.
        /// </summary>
        [Serializable]
        public struct LedLoeaderTachometer
        {
            [SerializeField]
            public Image[] NumbersUnitThousand;
            public Image[] NumbersHundred;
            public Image[] NumbersTen;
            public Image[] NumbersUnit;
            public Image Point;
            public Image RPMIndicator;
        }

        /// <summary>
        /// Two digit positions, so values up to 99, plus a km/h indicator image.
        /// </summary>
        [Serializable]
        public struct LedLoeaderVelocimeter
        {
            [SerializeField]
            public Image[] NumbersTen;
            public Image[] NumbersUnit;
            public Image KmhIndicator;
        }

        /// <summary>
        /// One Image per digit position, from hour tens down to second units.
        /// </summary>
        [Serializable]
        public struct LedTimer
        {
            public Image MinuteSecondPoints;
            public Image HourMinutePoints;
            [SerializeField]
            public Image NumbersTenMinute;
            public Image NumbersUnitMinute;
            public Image NumbersTenHour;
            public Image NumbersUnitHour;
            public Image NumbersTenSecond;
            public Image NumbersUnitSecond;
        }

        /// <summary>
        /// The two rotation fields give the pivot's z angle at the ends of the MinValue–MaxValue
        /// range; the range is integral while Velocity and the rotations are floats.
        /// </summary>
        [Serializable]
        public struct Needle
        {
            /// <summary>
            /// Rotational axis of the needle.
            /// </summary>
            public Transform Pivot;
            /// <summary>
            /// Velocity of the needle movement between discrete values.
            /// </summary>
            public float Velocity;
            /// <summary>
            /// Minimum value of needle.
            /// </summary>
            public int MinValue;
            /// <summary>
            /// Maximum value of needle.
            /// </summary>
            public int MaxValue;
            /// <summary>
            /// Rotational value (z axis) of needle pivot when the value is minimum.
            /// </summary>
            public float MinValueRotation;
            /// <summary>
            /// Rotational value (z axis) of needle pivot when the value is maximum.
            /// </summary>
            public float MaxValueRotation;
        }

        /// <summary>
        /// Legacy Text arrays for hundreds, tens and units, so three positions, enough to show 100.
        /// </summary>
        [Serializable]
        public struct Percent
        {
            [SerializeField]
            public Text[] NumbersHundred;
            public Text[] NumbersTen;
            public Text[] NumbersUnit;
        }

        /// <summary>
        /// Four legacy Text positions, from thousands down to units.
        /// </summary>
        [Serializable]
        public struct TonsCargo
        {
            [SerializeField]
            public Text[] NumbersUnitThousand;
            public Text[] NumbersHundred;
            public Text[] NumbersTen;
            public Text[] NumbersUnit;
        }

        /// <summary>
        /// Keeps the number and its unit in separate TMP texts so each can be styled or updated on
        /// its own.
        /// </summary>
        [Serializable]
        public struct UnitsDisplay
        {
            public TMP_Text ValueText;
            public TMP_Text UnitsText;
        }

        /// <summary>
        /// Chassis image, door images, front wheel and ramp, each a separate Image so each can be
        /// changed on its own.
        /// </summary>
        [Serializable]
        public struct VehicleGroup
        {
            [SerializeField]
            /// <summary>
            /// Handler of the sprite that represents vehicle's chassis.
            /// </summary>
            public Image vehicleImage;
            /// <summary>
            /// Vehicle's doors.
            /// </summary>
            public Image[] vehicleDoors;
            public Image FrontWheel;
            public Image Ramp;
        }

        /// <summary>
        /// Because InstructorCategoryComponent is a struct, the CategoryComponent getter returns a
        /// copy: assigning fields on that copy does not reach this field, though the arrays and
        /// component references inside still point to the same objects.
        /// </summary>
        public InstructorCategoryComponent categoryComponent;

        public GameObject SelectedGUIElement { get; set; }
        public GameObject PreviousGUIElement { get; set; }
        public RectTransform RootPanel { get; set; }

        public InstructorCategoryComponent CategoryComponent
        {
            get { return categoryComponent; }
        }
        
        /// <summary>
        /// RootPanel stays null until Awake runs, and GetComponent returns null if the GameObject
        /// has no RectTransform.
        /// </summary>
        protected virtual void Awake()
        {
            RootPanel = gameObject.GetComponent<RectTransform>();
        }        
    }
}
