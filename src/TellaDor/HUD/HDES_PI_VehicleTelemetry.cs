using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel con los indicadores del PIC_VehicleTelemetry
    /// </summary>
    public class HDES_PI_VehicleTelemetry : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Indicador sobre la marcha seleccionada.
        /// </summary>
        public Text GearText;

        /// <summary>
        /// Indicador sobre las luces de intermitentes izquierda.
        /// </summary>
        public Image LeftBlinkerImage;

        /// <summary>
        /// Indicador sobre las luces de intermitentes derecha.
        /// </summary>
        public Image RightBlinkerImage;

        /// <summary>
        /// Indicador sobre las luces de carretera.
        /// </summary>
        public Image MainBeamImage;

        /// <summary>
        /// Indicador sobre las luces de cruce.
        /// </summary>
        public Image DippedBeamImage;

        /// <summary>
        /// Panel principal cuyo Alpha se cambia entre 0 y 1 segun si el panel debe estar visible o no.
        /// </summary>
        [FormerlySerializedAs("RootPanel")] public CanvasGroup RootCanvas;

        /// <summary>
        /// Panel con los indicadores exclusivos del coche.
        /// </summary>
        public CarIndicators CarPanel;

        /// <summary>
        /// Panel con los indicadores exclusivos del camión
        /// </summary>
        public TruckIndicators TruckPanel;

        /// <summary>
        /// Panel con los indicadores exclusivos del autobús
        /// </summary>
        public BusIndicators BusPanel;

        /// <summary>
        /// Panel con los indicadores exclusivos del camión quitanieves.
        /// </summary>
        public SnowplowIndicators SnowplowPanel;

        /// <summary>
        /// Panel con los indicadores exclusivos de la Moto.
        /// </summary>
        public MotorbikeIndicators MotorbikePanel;

        /// <summary>
        /// Panel con los indicadores exclusivos del pickup.
        /// </summary>
        public PickupIndicators PickupPanel;

        /// <summary>
        /// Panel con los indicadores exclusivos del MineSim.
        /// </summary>
        public MineSimIndicators MineSimPanel;

        /// <summary>
        /// Grupo de elementos que está activo cuando se muestran los kilometros por litro.
        /// </summary>
        public GameObject ConsumptionInKmPerLeterPanel;

        /// <summary>
        /// Grupo de elementos que está activo cuando se muestran los litros por cada 100 kilometros.
        /// </summary>
        public GameObject ConsumptionInLetersPerHundredPanel;

        /// <summary>
        /// Toggle de consumo en KM por litro.
        /// </summary>
        public UnityEngine.UI.Toggle ConsumptionInKmPerLeterToggle;

        /// <summary>
        /// Toggle de consumo en litros cada 100KM.
        /// </summary>
        public UnityEngine.UI.Toggle ConsumptionInLetersPerHundredToggle;

        /// <summary>
        /// Indicadores exclusivos de LogSim.
        /// </summary>
        public LogSimIndicators LogSimPanel;

        /// <summary>
        /// Indicadores básicos compartidos entre versiones de autobús.
        /// </summary>
        [Serializable]
        public struct BusIndicators
        {
            /// <summary>
            /// Flag generica para usarla como quiera la HDES (TWIN usa esta flag para decidir si se usará el HDES para busScania u otro)
            /// </summary>
            public bool Available;

            /// <summary>
            /// Toggle sobre el estado del freno.
            /// </summary>
            public Toggle BrakeToggle;

            /// <summary>
            /// Toggle sobre el estado del acelerador.
            /// </summary>
            public Toggle AcceleratorToggle;

            /// <summary>
            /// Toggle sobre el estado del embrague
            /// </summary>
            public Toggle ClutchToggle;

            /// <summary>
            /// Indicador sobre el estado de las puertas.
            /// </summary>
            public Image DoorImage;

            /// <summary>
            /// Indicador sobre el estado de apertura de la rampa.
            /// </summary>
            public Image RampImage;

            /// <summary>
            /// Indicador sobre el retarder.
            /// </summary>
            public Text RetarderText;

            /// <summary>
            /// Indicadores sobre luces y avisos comunes.
            /// </summary>
            public MainIndicators BasicIndicatorsImages;

            /// <summary>
            /// Indicadores sobre tecnologias de a bordo.
            /// </summary>
            public OnboardTechnologies OnboardTechnologiesImages;

            /// <summary>
            /// Indicador de bloqueo del diferencial.
            /// </summary>
            public Image DifferentialLockImage;

            /// <summary>
            /// Indicadores de velocidad, RPM y angulo del volante.
            /// </summary>
            public MainSliders BasicSliders;
        }

        /// <summary>
        /// Indicadores básicos compartidos entre versiones de SUV.
        /// </summary>
        [Serializable]
        public struct CarIndicators
        {
            /// <summary>
            /// Flag generica para usarla como quiera la HDES (para decidir si se pintan unidades.)
            /// </summary>
            public bool Available;

            /// <summary>
            /// Flag para indicar si tiene los indicadores de pickup.
            /// </summary>
            public bool HasPickupFunctions;
            
            /// <summary>
            /// Toggle sobre el estado del freno.
            /// </summary>
            public Toggle BrakeToggle;

            /// <summary>
            /// Toggle sobre el estado del acelerador
            /// </summary>
            public Toggle AcceleratorToggle;

            /// <summary>
            /// Toggle sobre el estado del embrague
            /// </summary>
            public Toggle ClutchToggle;

            /// <summary>
            /// Indicadores sobre luces y avisos comunes.
            /// </summary>
            public MainIndicators BasicIndicatorsImages;

            /// <summary>
            /// Indicadores sobre tecnologias de a bordo.
            /// </summary>
            public OnboardTechnologies OnboardTechnologiesImages;

            /// <summary>
            /// Indicadores de velocidad, RPM y angulo del volante.
            /// </summary>
            public MainSliders BasicSliders;

            /// <summary>
            /// Indicador de bloqueo del diferencial.
            /// </summary>
            public Image DifferentialBlock;

            /// <summary>
            /// Indicador sobre el estado de la transferencia 2X4H.
            /// </summary>
            public Image TwoH;

            /// <summary>
            /// Indicador sobre el estado de la transferencia 4X4H.
            /// </summary>
            public Image FourH;

            /// <summary>
            /// Indicador sobre el estado de la transferencia 4x4L.
            /// </summary>
            public Image FourL;
        }

        /// <summary>
        /// Elementos exclusivos del Fork.
        /// </summary>
        [Serializable]
        public struct ForkElements
        {
            /// <summary>
            /// First field of ForkElements. Unlike the other indicator structs here, ForkElements
            /// has no Available flag; it is held only by LogSimIndicators, whose own Available flag
            /// sits beside it. Every panel in this class is a struct. Reading
            /// LogSimPanel.ForkElements, CarPanel or TruckPanel into a local therefore makes a
            /// copy. Text and Image references on the copy still reach the same components, but
            /// float bounds or flags changed on the copy never reach the serialized panel.
            /// </summary>
            public Text ForkLiftText;

            /// <summary>
            /// Texto del angulo de inclinacion de la horquilla.
            /// </summary>
            public Text ForkTiltText;

            /// <summary>
            /// Texto sobre movimiento lateral de horquilla.
            /// </summary>
            public Text SideShiftText;

            /// <summary>
            /// Texto sobre movimiento frontal de horquillas.
            /// </summary>
            public Text LoadsMovedText;

            /// <summary>
            /// Texto sobre movimiento frontal (en vista lateral)
            /// </summary>
            public Text SideViewForwardShiftText;

            /// <summary>
            /// Text sobre movimiento frontal (en vista cenital)
            /// </summary>
            public Text TopViewForwardShiftText;

            /// <summary>
            /// Imagen del movimiento lateral de horquilla.
            /// </summary>
            public Image ForkSideShiftImage;

            /// <summary>
            /// Imagen del movimiento vertical de horquilla
            /// </summary>
            public Image ForkLiftImage;

            /// <summary>
            /// Imagen del angulo de inclinacion de la horquilla.
            /// </summary>
            public Image ForkTiltImage;

            /// <summary>
            /// Imagen del texto del angulo de inclinacion de la horquilla.
            /// </summary>
            public Image ForktiltDegreesImage;

            /// <summary>
            /// Imagen sobre movimiento frontal (en vista cenital).
            /// </summary>
            public Image TopViewForwardshiftImage;

            /// <summary>
            /// Imagen sobre movimiento frontal (en vista lateral)
            /// </summary>
            public Image SideViewForwardshiftImage;

            /// <summary>
            /// Imagen sobre el estado del Mast.
            /// </summary>
            public Image MastImage;

            /// <summary>
            /// Lowest fork-lift value that the HUD progress bar accepts, paired with
            /// MaxForkLiftValue. These value bounds are separate from the image bounds that follow,
            /// so the shown value and the bar's tweening range can use different limits. The field
            /// has no initializer, so an entry left unset in the inspector is 0, and nothing here
            /// keeps Min below Max.
            /// </summary>
            public float MinForkLiftValue;

            /// <summary>
            /// Valor máximo que puede tomar en el HUD la progressbar de Fork Lift
            /// </summary>
            public float MaxForkLiftValue;

            /// <summary>
            /// Valor mínimo que toma la progressbar de Fork-Lift mientras que se está sometiendo a tweening, para poder tener un tween de subida/bajada continuado.
            /// </summary>
            public float MinImageForkLiftValue;

            /// <summary>
            /// Valor máximo que toma la progressbar de Fork-Lift mientras que se está sometiendo a tweening.
            /// </summary>
            public float MaxImageForkLiftValue;

            /// <summary>
            /// Valor mínimo que puede tomar en el HUD la progressbar de Fork Tilt
            /// </summary>
            public float MinForkTiltValue;
            /// <summary>
            /// Upper tilt value bound, paired with MinForkTiltValue above. Tilt repeats the lift
            /// layout: a value pair, then an image pair used while tweening. Side shift below
            /// follows the same four-field pattern.
            /// </summary>
            public float MaxForkTiltValue;
            /// <summary>
            /// Tilt counterpart of MinImageForkLiftValue: the lower bound of the tilt image while
            /// it tweens. It is not derived from the value bounds, so changing MinForkTiltValue
            /// leaves this unchanged, and each field has to be adjusted in the inspector.
            /// </summary>
            public float MinImageForkTiltValue;
            /// <summary>
            /// Upper bound of the tilt image while tweening. Nothing enforces that it is above
            /// MinImageForkTiltValue, and equal values give a zero-width range.
            /// </summary>
            public float MaxImageForkTiltValue;
            /// <summary>
            /// Side-shift bounds start here, with the same layout of a value pair followed by an
            /// image pair. The only side-shift image and text in this struct are ForkSideShiftImage
            /// and SideShiftText.
            /// </summary>
            public float MinForkSideShiftValue;
            /// <summary>
            /// Upper side-shift value bound. Floats accept negative bounds, and nothing in this
            /// struct assumes that a range starts at 0.
            /// </summary>
            public float MaxForkSideShiftValue;
            /// <summary>
            /// Lower side-shift image bound used while tweening, set independently of the value
            /// bounds above.
            /// </summary>
            public float MinImageForkSideShiftValue;
            /// <summary>
            /// Upper side-shift image bound used while tweening.
            /// </summary>
            public float MaxImageForkSideShiftValue;
            /// <summary>
            /// Forward shift has one value range but two image ranges below, one for the side view
            /// and one for the top view. This matches the separate SideView and TopView texts and
            /// images, so the two views can use different image bounds for the same value range.
            /// </summary>
            public float MinForkForwardShiftValue;
            /// <summary>
            /// Upper forward-shift value bound, shared by both views.
            /// </summary>
            public float MaxForkForwardShiftValue;
            /// <summary>
            /// Side-view image bounds. Renaming any field in this struct drops its serialized value
            /// in existing scenes and prefabs unless FormerlySerializedAs carries the old name, as
            /// RootCanvas does in this file.
            /// </summary>
            public float MinSideImageForkForwardShifttValue;
            /// <summary>
            /// Upper side-view image bound.
            /// </summary>
            public float MaxSideImageForkForwardShiftValue;
            /// <summary>
            /// Top-view image bounds, kept separate from the side-view pair so that each view can
            /// be set on its own.
            /// </summary>
            public float MinTopImageForkForwardShifttValue;
            /// <summary>
            /// Upper top-view image bound.
            /// </summary>
            public float MaxTopImageForkForwardShiftValue;
            /// <summary>
            /// The mast has a minimum only; no matching maximum exists in this struct. Unity clamps
            /// Image.fillAmount to 0..1, so when this is applied as a fill amount, only values in
            /// that range make a difference.
            /// </summary>
            public float MinMastFillAmount;
        }

        /// <summary>
        /// Indicadores exclusivos de LogSim.
        /// </summary>
        [Serializable]
        public struct LogSimIndicators
        {
            /// <summary>
            /// Flag generica para usarla como quiera la HDES
            /// </summary>
            public bool Available;

            /// <summary>
            /// Indicadores sobre luces y avisos comunes.
            /// </summary>
            public MainIndicators MainIndicators;

            /// <summary>
            /// Indicadores de velocidad, RPM y angulo del volante.
            /// </summary>
            public MainSliders MainSliders;

            /// <summary>
            /// Indicadores de movimiento de Fork.
            /// </summary>
            public ForkElements ForkElements;

            /// <summary>
            /// Indicador sobre el angulo del volante.
            /// </summary>
            public Text MotionWheelAngle;

            /// <summary>
            /// Imagen sobre la orientacion toda de las ruedas.
            /// </summary>
            public Image MotionWheelImage;

            /// <summary>
            /// Indicador sobre el estado de las luces rotatorias.
            /// </summary>
            public Image RotaryLightImage;

            /// <summary>
            /// Indicador sobre el estado de la tortuga.
            /// </summary>
            public Image TurtleModeImage;

            /// <summary>
            /// Indicador sobre el estado de las luces frontales del work-light
            /// </summary>
            public Image FrontWorkLights;

            /// <summary>
            /// Indicador sobre el estado de las luces traseras del work-light
            /// </summary>
            public Image BackWorkLights;

            /// <summary>
            /// Indicador sobre el estado del modo 360.
            /// </summary>
            public Image Mode360Image;

            /// <summary>
            /// Indicador sobre el estado del modo 180.
            /// </summary>
            public Image Mode180Image;

            /// <summary>
            /// Indicador sobre el estado del modo Dead Man.
            /// </summary>
            public Image DeadManImage;
        }

        /// <summary>
        /// Indicadores sobre luces y avisos comunes.
        /// </summary>
        [Serializable]
        public struct MainIndicators
        {
            /// <summary>
            /// Indicador sobre el los avisos varios.
            /// </summary>
            public Image WarningImage;

            /// <summary>
            /// Indicador sobre el estado de las luces de posicion.
            /// </summary>
            public Image PositionBeamImage;

            /// <summary>
            /// Indicador sobre el estado de las luces de niebla delanteras.
            /// </summary>
            public Image FrontFogImage;

            /// <summary>
            /// Indicador sobre el estado de los limpia parabrisas.
            /// </summary>
            public Image WiperImage;

            /// <summary>
            /// Indicador sobre el estado del cinturon.
            /// </summary>
            public Image BeltImage;

            /// <summary>
            /// Indicador sobre el estado de los frenos de disco.
            /// </summary>
            public Image BrakeImage;
        }
        
        /// <summary>
        /// Indicadores sobre luces y avisos comunes de MineSim.
        /// </summary>
        [Serializable]
        public struct MainMSIndicators
        {
            /// <summary>
            /// Indicador sobre el los avisos varios.
            /// </summary>
            public Image WarningImage;

            /// <summary>
            /// Indicador sobre el estado de los limpia parabrisas.
            /// </summary>
            public Image WiperImage;

            /// <summary>
            /// Indicador sobre el estado del cinturon.
            /// </summary>
            public Image BeltImage;

            /// <summary>
            /// Indicador sobre el estado de los frenos de disco.
            /// </summary>
            public Image BrakeImage;
        }

        /// <summary>
        /// Deslizadores genéricos de información basica.
        /// </summary>
        [Serializable]
        public struct MainSliders
        {
            /// <summary>
            /// Slider sobre el angulo del volante.
            /// </summary>
            public Slider DegreeRotationSlider;

            /// <summary>
            /// Slider sobre las RPM.
            /// </summary>
            public Slider RPMSlider;

            /// <summary>
            /// Slider sobre la velocidad actual.
            /// </summary>
            public Slider SpeedSlider;

            /// <summary>
            /// Texto sobre el angulo del volante (0 a 600).
            /// </summary>
            public Text DegreeRotationText;

            /// <summary>
            /// Texto sobre las RPM.
            /// </summary>
            public Text RPMValueText;

            /// <summary>
            /// Texto sobre la velocidad actual.
            /// </summary>
            public Text SpeedValueText;
        }

        /// <summary>
        /// Indicadores exclusivos de MineSim.
        /// </summary>
        [Serializable]
        public struct MineSimIndicators
        {
            /// <summary>
            /// Flag generica para usarla como quiera la HDES (TWIN usa esta flag para decidir si se usará el HDES para minesim u otro)
            /// </summary>
            public bool Available;

            /// <summary>
            /// Toggle sobre el estado del freno.
            /// </summary>
            public Toggle BrakeToggle;

            /// <summary>
            /// Toggle sobre el estado del acelerador.
            /// </summary>
            public Toggle AcceleratorToggle;

            /// <summary>
            /// Indicador sobre el retarder.
            /// </summary>
            public Text RetarderText;

            /// <summary>
            /// Indicadores sobre luces y avisos comunes.
            /// </summary>
            public MainMSIndicators BasicIndicatorsImages;

            /// <summary>
            /// Indicadores de velocidad, RPM y angulo del volante.
            /// </summary>
            public MainSliders BasicSliders;
        }

        /// <summary>
        /// Indicadores básicos compartidos para las versiones de Moto.
        /// </summary>
        [Serializable]
        public struct MotorbikeIndicators
        {
            /// <summary>
            /// Flag generica para usarla como quiera la HDES
            /// </summary>
            public bool Available;

            /// <summary>
            /// Toggle sobre el estado del freno trasero.
            /// </summary>
            public Toggle BackBrakeToggle;

            /// <summary>
            /// Toggle sobre el estado del freno delantero.
            /// </summary>
            public Toggle FrontBrakeToggle;

            /// <summary>
            /// Toggle sobre el estado del acelerador.
            /// </summary>
            public Toggle AcceleratorToggle;

            /// <summary>
            /// Toggle sobre el estado del embrague
            /// </summary>
            public Toggle ClutchToggle;

            /// <summary>
            /// Indicador sobre el estado del fallo del motor.
            /// </summary>
            public Image MotorFailureImage;

            /// <summary>
            /// Indicador sobre el estado del punto muerto.
            /// </summary>
            public Image NeutralImage;

            /// <summary>
            /// Indicador sobre el estado del combustible.
            /// </summary>
            public Image NoFuelImage;

            /// <summary>
            /// Indicadores sobre tecnologias de a bordo.
            /// </summary>
            public OnboardTechnologies OnboardTechnologiesImages;

            /// <summary>
            /// Indicadores de velocidad y RPM.
            /// </summary>
            public MainSliders BasicSliders;
        }

        /// <summary>
        /// Indicadores comunes sobre technologias de a bordo.
        /// </summary>
        [Serializable]
        public struct OnboardTechnologies
        {
            /// <summary>
            /// Indicador sobre el control electronico de estabilidad.
            /// </summary>
            public Image ESPImage;

            /// <summary>
            /// Indicador sobre el uso del control electronico de estabilidad.
            /// </summary>
            public Image ESPRunningImage;

            /// <summary>
            /// Indicador sobre la activación de frenado ABS.
            /// </summary>
            public Image ABSImage;

            /// <summary>
            /// Indicador sobre el control de tracción.
            /// </summary>
            public Image ASRImage;

            /// <summary>
            /// Indicadore sobre el uso del control de tracción.
            /// </summary>
            public Image ASRRunningImage;
        }

        /// <summary>
        /// Indicadores básicos compartidos para las versiones de pickup.
        /// </summary>
        [Serializable]
        public struct PickupIndicators
        {
            /// <summary>
            /// Flag generica para usarla como quiera la HDES (para decidir si se pintan unidades.)
            /// </summary>
            public bool Available;


            /// <summary>
            /// Imagen sobre el estado de la luz rotatoria.
            /// </summary>
            public Image RotaryLight;

            /// <summary>
            /// Indicador de bloqueo del diferencial.
            /// </summary>
            public Image DifferentialBlock;

            /// <summary>
            /// Indicador sobre el estado de la transferencia 2X4H.
            /// </summary>
            public Image TwoH;

            /// <summary>
            /// Indicador sobre el estado de la transferencia 4X4H.
            /// </summary>
            public Image FourH;

            /// <summary>
            /// Indicador sobre el estado de la transferencia 4x4L.
            /// </summary>
            public Image FourL;

            /// <summary>
            /// Slider indicador de cabeceo.
            /// </summary>
            public Slider Pitching;

            /// <summary>
            /// Slider indicador de balanceo lateral.
            /// </summary>
            public Slider Rolling;

            /// <summary>
            /// Indicadores sobre luces y avisos comunes.
            /// </summary>
            public MainIndicators BasicIndicatorsImages;

            /// <summary>
            /// Indicadores sobre tecnologias de a bordo.
            /// </summary>
            public OnboardTechnologies OnboardTechnologiesImages;

            /// <summary>
            /// Indicador con el valor numérico exacto de cabeceo.
            /// </summary>
            public Text PitchingValueText;

            /// <summary>
            /// Indicador con el valor numérico exacto de balanceo lateral.
            /// </summary>
            public Text RollingValueText;

            /// <summary>
            /// Slider sobre las RPM.
            /// </summary>
            public Slider RPMSlider;

            /// <summary>
            /// Text for the pickup RPM reading, paired with RPMSlider above. PickupIndicators
            /// carries its own RPM slider and text instead of a MainSliders block, so it has no
            /// speed or steering-angle slider or text of its own.
            /// </summary>
            public Text RPMValueText;
        }

        /// <summary>
        /// Indicadores exclusivos del camión quitanieves.
        /// </summary>
        [Serializable]
        public struct SnowplowIndicators
        {
            /// <summary>
            /// Flag generica para usarla como quiera la HDES
            /// </summary>
            public bool Available;

            /// <summary>
            /// Texto indicador sobre la altura de la pala.
            /// </summary>
            public Text ShovelHeightText;

            /// <summary>
            /// Texto indicador sobre el angulo del ala 1 de la pala.
            /// </summary>
            public Text TurningShovel1Text;

            /// <summary>
            /// Texto indicador sobre el angulo del ala 2 de la pala.
            /// </summary>
            public Text TurningShovel2Text;

            /// <summary>
            /// Texto indicador sobre la cantidad de sal echada.
            /// </summary>
            public Text SaltSpreaderText;

            /// <summary>
            /// Indicador sobre el retarder.
            /// </summary>
            public Text RetarderText;

            /// <summary>
            /// Slider indicador la altura de la pala.
            /// </summary>
            public Slider ShovelHeightSlider;

            /// <summary>
            /// Slider indicador el arco del ala 1.
            /// </summary>
            public Slider TurningShovel1Slider;

            /// <summary>
            /// Slider indicador el arco del ala 2.
            /// </summary>
            public Slider TurningShovel2Slider;

            /// <summary>
            /// Slider indicador la cantidad de sal echada.
            /// </summary>
            public Slider SaltSpreaderSlider;

            /// <summary>
            /// Indicador sobre el estado de la luz rotativa.
            /// </summary>
            public Image BeaconLightImage;

            /// <summary>
            /// Indicador sobre el estado del modo flotante.
            /// </summary>
            public Image FloatingModeImage;

            /// <summary>
            /// Indicador sobre el estado del sistema de sal.
            /// </summary>
            public Image SpreaderSystemImage;

            /// <summary>
            /// Indicadores sobre luces y avisos comunes.
            /// </summary>
            public MainIndicators BasicIndicatorsImages;

            /// <summary>
            /// Indicadores sobre tecnologias de a bordo.
            /// </summary>
            public OnboardTechnologies OnboardTechnologiesImages;

            /// <summary>
            /// Indicador de bloqueo del diferencial.
            /// </summary>
            public Image DifferentialLockImage;
        }

        /// <summary>
        /// Indicadores exclusivos del camión.
        /// </summary>
        [Serializable]
        public struct TruckIndicators
        {
            /// <summary>
            /// Flag generica para usarla como quiera la HDES (para decidir si se pintan unidades.)
            /// </summary>
            public bool Available;

            /// <summary>
            /// Toggle sobre el estado del freno del remolque.
            /// </summary>
            public Toggle TrailerBrakeToggle;

            /// <summary>
            /// Toggle sobre el estado del freno.
            /// </summary>
            public Toggle BrakeToggle;

            /// <summary>
            /// Toggle sobre el estado del acelerador.
            /// </summary>
            public Toggle AcceleratorToggle;

            /// <summary>
            /// Toggle sobre el estado del embrague.
            /// </summary>
            public Toggle ClutchToggle;

            /// <summary>
            /// Indicador sobre el estado de la apertura del remolque.
            /// </summary>
            public Image OpenningBoxImage;

            /// <summary>
            /// Indicador sobre el estado del diferencial.
            /// </summary>
            public Image DifferentialLockImage;

            /// <summary>
            /// Indicador sobre el indicador de retarder.
            /// </summary>
            public Text RetarderText;

            /// <summary>
            /// Indicadores sobre luces y avisos comunes.
            /// </summary>
            public MainIndicators BasicIndicatorsImages;

            /// <summary>
            /// Indicadores sobre tecnologias de a bordo.
            /// </summary>
            public OnboardTechnologies OnboardTechnologiesImages;

            /// <summary>
            /// Indicadores de velocidad, RPM y angulo del volante.
            /// </summary>
            public MainSliders BasicSliders;
        }
    }
}
