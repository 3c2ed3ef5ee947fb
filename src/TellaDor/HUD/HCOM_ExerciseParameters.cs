/*
 * Keeps a HUD panel in step with the exercise options chosen in a menu, driven by events from an
 * injected event hub. Injection subscribes four handlers and requests two sprite atlases that may
 * finish loading later, so sprite lookups are guarded by null checks and a pending large icon is
 * retried when an atlas arrives. Control-button events switch the panel to a help view and fade
 * out all parameter icons. Option-value events store the value in a per-key slot on the descriptor
 * and fade in only the icon group of that option's category. Vehicle choices set flags from the
 * vehicle database that later decide which vehicle and assistant icons appear.
 */
using System;

using System.Linq;
using UnityEngine;

using UnityEngine.U2D;

using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Muestra los parámetros que se han ido seleccionando en las diferentes opciones de menú.
    /// Restringe visibilidad en función del vehículo seleccionado.
    /// Implementado en la plantilla de parámetros.
    /// </summary>
    public class HCOM_ExerciseParameters : AbstractHComponent
    {
        /// <summary>
        /// Images atlas for dynamical content
        /// </summary>
        private SpriteAtlas vehiclesAtlas;

        /// <summary>
        /// Images atlas for dynamical content
        /// </summary>
        private SpriteAtlas commonAtlas;

        /// <summary>
        /// Si la posición longitudinal de la carga está visible.
        /// </summary>
        private bool longitudinalPositionVisible;

        /// <summary>
        /// Si la posición vertical de la carga está visible.
        /// </summary>
        private bool verticalPositionVisible;

        /// <summary>
        /// Si la posición lateral de la carga está visible.
        /// </summary>
        private bool lateralPositionVisible;

        /// <summary>
        /// Si la viscosidad de la carga está visible.
        /// </summary>
        private bool chargeViscosityVisible;

        /// <summary>
        /// Si el tipo de carga está visible.
        /// </summary>
        private bool chargeTypeVisible;

        /// <summary>
        /// Si el asistente de punto ciego está visible.
        /// </summary>
        private bool blindSpotVisible;

        /// <summary>
        /// Si el control de crucero está visible.
        /// </summary>
        private bool cruiseSpeedVisible;

        /// <summary>
        /// Si el sensor de aparcamiento está visible.
        /// </summary>
        private bool parkingSensorVisible;

        /// <summary>
        /// Si el asistente de frenado está visible.
        /// </summary>
        private bool brakeAssistantVisible;

        /// <summary>
        /// Si el limitador de velocidad está visible.
        /// </summary>
        private bool limiterSpeed;

        /// <summary>
        /// Si el grosor de nieve está visible.
        /// </summary>
        private bool snowThickness;

        /// <summary>
        /// Si tiene disponibles el uso de cadenas en el vehículo.
        /// </summary>
        private bool hasChainsAvailable;

        /// <summary>
        /// Si tiene tráfico disponible en la escena.
        /// </summary>
        private bool hasTraffic;

        /// <summary>
        /// Entrenamiento contiene carga.
        /// </summary>
        private bool exerciseWithLoadParams;

        /// <summary>
        /// Retain param informations for update sprites when atlas loaded
        /// </summary>        
        private TellaDor.Configuration.ExerciseParamValue loadParamSprite;

        /// <summary>
        /// for events injection
        /// </summary>        
        private ZMS.IEventHUB _eventHub;

        /// <summary>
        /// Verifica si ya está suscrito la información de los eventos.
        /// Para no suscribirse más de una vez.
        /// </summary>
        private bool subscribed;

        /// <summary>
        /// Suscripción a los cambios de valores de los parámetros (opciones).
        /// </summary>
        private ZMS.Subscription<TellaDor.Configuration.ExerciseParamValue> subsParamValueSubscription;

        /// <summary>
        /// Suscripción a los cambios de valores de los parámetros (opciones).
        /// </summary>
        private ZMS.Subscription<RefreshParamValues> paramOptionValueSubscription;

        /// <summary>
        /// Suscripción a los cambios del nombre del parámetro.
        /// </summary>
        private ZMS.Subscription<TellaDor.Configuration.ExerciseParam> paramValueSubscription;

        /// <summary>
        /// Suscripción a los cambios de valores del componente.
        /// </summary>
        private ZMS.Subscription<ButtonDescriptionInfo> controlButtonsSubscription;

        /// <summary>
        /// Servicio de base de datos de vehículos.
        /// </summary>
        [Inject] private Services.IVehicleDatabaseService vehicleDb;

        /// <summary>
        /// Configuración del escenario y vehículo seleccionados
        /// </summary>
        [Inject] private TellaDor.Configuration.IConfiguration _configuration;

        /// <summary>
        /// contexto en el que se inicia la aplicación simulador/test/integrated/standalone
        /// </summary>
        [Inject] private TellaDor.Services.IContextService _context;

        /// <summary>
        /// Descriptor del componente.
        /// </summary>
        private HDES_ExerciseParameters exerciseParametersDescriptor;

        /// <summary>
        /// Contiene los parámetros seleccionables al crear un escenario.
        /// </summary>
        private TellaDor.Configuration.ParamDB paramDB;

        /// <summary>
        /// Localized title of the last option whose ID is vehicletype (compared
        /// case-insensitively), set in OnParamValueChange and null until such an option arrives.
        /// OnParamValueChange and RefreshParameterInformation compare it, lowercased, with "c.
        /// reparto" to decide whether chargetype options get their replacement texts.
        /// </summary>
        private string vehicle;

        /// <summary>
        /// Inicializa los valores suscritos a los eventos del DIEM (Distributed Input Event Manager).
        /// </summary>
        /// <param name="eventHub"> Referencia interna a los eventos. </param>
        /// <param name="configuration"> Configuración actual. </param>
        [Inject]
        private void PostInject(TellaDor.ZMS.IEventHUB eventHub, TellaDor.Configuration.IConfiguration configuration)
        {
            // The hub is stored before the subscribed check so that OnEnable can pass it back in
            // later. When already subscribed, the method returns at once and skips the
            // subscriptions, the atlas requests and the configuration reads, so a repeated call
            // while enabled changes nothing else.
            _eventHub = eventHub;
            if (subscribed)
                return;

            // There is one subscription per event type, each kept in a field so OnDisable can
            // remove exactly these. OnParamChange handles a category change and OnParamValueChange
            // a new option value. OnParamValueRefresh only stores a value without touching titles
            // or icons, and OnControlButtonChange shows the help view.
            paramValueSubscription = _eventHub.Subscribe<TellaDor.Configuration.ExerciseParam>(OnParamChange);
            subsParamValueSubscription = _eventHub.Subscribe<TellaDor.Configuration.ExerciseParamValue>(OnParamValueChange);
            paramOptionValueSubscription = _eventHub.Subscribe<RefreshParamValues>(OnParamValueRefresh);
            controlButtonsSubscription = _eventHub.Subscribe<ButtonDescriptionInfo>(OnControlButtonChange);

            // Set only after all four subscriptions exist, and cleared again by OnDisable, so each
            // enable cycle subscribes once. The rest of the method runs once per cycle: it
            // requests the atlases and reads the parameter database. exerciseWithLoadParams
            // records whether the template of the product's first exercise lists the key
            // WEIGHT_CHARGE, which requires ProductExercises to hold at least one entry.
            subscribed = true;

            // CARGA LOS ATLAS PARA LOS ICONOS
            vehiclesAtlas = _guiService.GetSpriteAtlas("HUD_GP_Images_Atlas.spriteatlas", HandleOnAtlasReady);
            // Both atlases are requested with a ready callback. The return value is stored at
            // once, and HandleOnAtlasReady or OnSceneAtlasReady assigns the field again when
            // loading ends. Until then either field can be null, which is why LoadCurrentIcon
            // parks its value and the sprite lookups in this class test commonAtlas before using
            // it.
            commonAtlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", OnSceneAtlasReady);

            // configuración para consultas de las entradas
            paramDB = configuration.OriginalSimParametersDB;

            // si el entrenamiento contiene el parámetro de carga
            exerciseWithLoadParams = configuration.ExerciseTemplatesDB[configuration.ProductExercises[0]].Parameters.ToList().Exists(x => x.key.Equals("WEIGHT_CHARGE"));
        }

        /// <summary>
        /// Inicializar el componente.
        /// </summary>
        /// <param name="descriptor">El descriptor del componente para obtener información del mismo.</param>
        /// <param name="screen">HUD screen that contains the component.</param>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            exerciseParametersDescriptor = (HDES_ExerciseParameters)descriptor;
        }

        /// <summary>
        /// Método llamado desde la pantalla contenedora (HScreen) o el PageCollection.
        /// </summary>
        /// <param name="screenData">if != null sets the component visible or invisible (true/false).</param>
        public override void ShowComponent(object screenData)
        {
        }

        /// <summary>
        /// Rellena el componente con la información proporcionada en el evento.
        /// </summary>
        /// <param name="info">Descripción para mostrar y esconder información de cada contenido en HUD.</param>
        private void OnControlButtonChange(ButtonDescriptionInfo info)
        {
            // Switches the panel to the help view for the pressed control. The header row shows
            // the localized title in upper case, while the title and description fields show the
            // localized texts as Localization.Get returns them.
            exerciseParametersDescriptor.DescriptionRowHeaderLabel.text = Localization.Get(info.Title).ToUpper();
            exerciseParametersDescriptor.ParamTitle.text = Localization.Get(info.Title);
            exerciseParametersDescriptor.ParamDescription.text = Localization.Get(info.Description);

            // Without the common atlas no sprite changes here. The texts above and the fades and
            // row hiding below still run, so the panel still enters the help view with its
            // previous images.
            if (commonAtlas != null)
            {
                // ICONO EN CONTAINER BLANCO, AGRUPADO SPRITE INFO:
                if (info.MiniIcon.IsNotNull() && !info.MiniIcon.Equals(string.Empty))
                {
                    // A null or empty MiniIcon leaves the previous mini sprite and its alpha as
                    // they were. Otherwise the sprite is swapped and faded to full alpha over 1.8
                    // seconds. The false argument makes the fade follow Time.timeScale rather than
                    // real time.
                    exerciseParametersDescriptor.ParamMiniSprite.sprite = commonAtlas.GetSprite(info.MiniIcon);
                    exerciseParametersDescriptor.ParamMiniSprite
                     // FADE IN
                        .CrossFadeAlpha
                        (1f, 1.8f, false);
                }

                // HEADER
                if (info.HeadBackground.IsNotNull() && !info.HeadBackground.Equals(string.Empty))
                {
                    // The head background and the title separator are replaced only when a name is
                    // given, so an event without them keeps whatever the previous control event or
                    // OnParamValueChange set.
                    exerciseParametersDescriptor.HeadBackground.sprite = commonAtlas.GetSprite(info.HeadBackground);
                }

                if (info.TitleSeparator.IsNotNull() && !info.TitleSeparator.Equals(string.Empty))
                {
                    exerciseParametersDescriptor.TitleSeparator.sprite = commonAtlas.GetSprite(info.TitleSeparator);
                }

                // FOOTER
                if (info.FootBackground.IsNotNull() && !info.FootBackground.Equals(string.Empty))
                {
                    // The footer is the only element here that fades out when nothing usable is
                    // given. With a name whose lookup returns a sprite, it takes that sprite and
                    // fades in over 0.4 seconds. With a missing name or a failed lookup, it fades
                    // to alpha 0 but keeps its old sprite.
                    Sprite fooBack = commonAtlas.GetSprite(info.FootBackground);
                    if (fooBack.IsNotNull())
                    {
                        exerciseParametersDescriptor.FootBackground.sprite = fooBack;
                        // The fade-in starts from the image's current alpha, so a footer already
                        // visible from a Show method stays visible without a flicker.
                        exerciseParametersDescriptor.FootBackground
                            // FADE IN
                            .CrossFadeAlpha
                            (1f, 0.4f, false);
                    }
                    else
                    {
                        exerciseParametersDescriptor.FootBackground
                            //FADE Out
                            .CrossFadeAlpha
                            (0f, 0.4f, false);
                    }
                }
                else
                {
                    exerciseParametersDescriptor.FootBackground
                        //FADE Out
                        .CrossFadeAlpha
                        (0f, 0.4f, false);
                }

                // The large parameter sprite comes from the common atlas here. For option values,
                // LoadCurrentIcon may take it from the vehicles atlas instead, so the atlas of the
                // same Image can differ between the two views.
                if (info.Icon.IsNotNull() && !info.Icon.Equals(string.Empty))
                {
                    exerciseParametersDescriptor.ParamSprite.sprite = commonAtlas.GetSprite(info.Icon);
                }
            }

            // FADE OUT CATEGORY
            exerciseParametersDescriptor.CategoryImage
                 // FADE OUT
                 .CrossFadeAlpha
                 (0f, 0.4f, false);

            // Hides every description row. The bounds check lets DescriptionsRowText be shorter
            // than DescriptionsRowLabel: with 5 labels and 3 texts, rows 3 and 4 hide only their
            // label. OnParamValueChange reactivates the rows when a value is chosen again.
            for (int i = 0; i < exerciseParametersDescriptor.DescriptionsRowLabel.Length; i++)
            {
                exerciseParametersDescriptor.DescriptionsRowLabel[i].gameObject.SetActive(false);

                if (i < exerciseParametersDescriptor.DescriptionsRowText.Length)
                {
                    exerciseParametersDescriptor.DescriptionsRowText[i].gameObject.SetActive(false);
                }
            }

            // CATEGORIAS:
            HideSceneCategoryImages();
            // Together with the HideSceneCategoryImages call just above, all six icon groups fade
            // to alpha 0 over 0.4 seconds, so the help view shows no parameter icons. Their stored
            // values and flags remain, and the next option event redraws its group from them.
            HideVehicleCategoryImages();
            HideAdvancedVehicleCategoryImages();
            HideAmbientCategoryImages();
            HideUserCategoryImages();
            HidePickupVehicleCategoryImages();

            // Only the exact title key menu_accept turns the button label into the confirm text.
            // Any other title shows the select-mode text. The label is read from a Text component
            // on the ParamDataButton object, which must carry one.
            if (info.Title.Equals("menu_accept"))
            {
                exerciseParametersDescriptor.ParamDataButton.GetComponent<Text>().text = Localization.Get("menu_confirm");
            }
            else
            {
                exerciseParametersDescriptor.ParamDataButton.GetComponent<Text>().text = Localization.Get("menu_select_mode");
            }

            // The button is shown in the help view and hidden again by OnParamValueChange, so it
            // is visible only while a control description is on screen.
            exerciseParametersDescriptor.ParamDataButton.SetActive(true);
        }

        /// <summary>
        /// Oculta categorías de imágenes del componente.
        /// </summary>
        private void HideAmbientCategoryImages()
        {
            //FADE OUT
            exerciseParametersDescriptor.DayTimeInScene.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.WeatherInScene.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.WindIntensityInScene.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.WindDirectionInScene.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.TrafficIntensityInScene.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            if (exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.IsNotNull())
            {
                // Snow thickness is the only ambient image tested for null before fading.
                // ShowAmbientIcon2 likewise tolerates a missing snow image, so the descriptor may
                // leave that image unassigned.
                exerciseParametersDescriptor.SnowThicknessInScene.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);
            }
        }

        /// <summary>
        /// Oculta categorías de imágenes del componente.
        /// </summary>
        private void HideSceneCategoryImages()
        {
            //FADE OUT
            exerciseParametersDescriptor.TimeInScene.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.SpawnPointInScene.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);
        }

        /// <summary>
        /// Oculta categorías de imágenes del componente.
        /// </summary>
        private void HideVehicleCategoryImages()
        {
            //FADE OUT
            exerciseParametersDescriptor.ChargeTypeInVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.ChargeLevelInVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);
        }

        /// <summary>
        /// Oculta categorías de imágenes del componente.
        /// </summary>
        private void HideAdvancedVehicleCategoryImages()
        {
            //FADE OUT
            exerciseParametersDescriptor.AbsInVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.AsrInVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.EspInVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);
        }

        /// <summary>
        /// Oculta categorías de imágenes del componente.
        /// </summary>
        private void HidePickupVehicleCategoryImages()
        {
            //FADE OUT
            exerciseParametersDescriptor.ChainsInVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.InclinometerInVehicle.parameterImage
                //FADE Out
                .CrossFadeAlpha
                (0f, 0.4f, false);
        }

        /// <summary>
        /// Oculta categorías de imágenes del componente.
        /// </summary>
        private void HideUserCategoryImages()
        {
            //FADE OUT
            exerciseParametersDescriptor.BreathalyzerInUser.parameterImage
                .CrossFadeAlpha //FADE Out
                (0f, 0.4f, false);

            //FADE OUT
            exerciseParametersDescriptor.TirednessInUser.parameterImage
                .CrossFadeAlpha //FADE Out
                (0f, 0.4f, false);
        }

        /// <summary>
        /// Rellena el componente con la información proporcionada en el evento.
        /// </summary>
        /// <param name="param"> Información del parámetro. </param>
        private void OnParamChange(TellaDor.Configuration.ExerciseParam param)
        {
            // Finds the category in the parameter database whose Id equals param.Category and
            // shows its icon. The lookup expects the category to exist, because its Icon is read
            // directly. Without the common atlas the sprite stays as it was, but the fade-in below
            // still runs, so the previous category image can reappear. OnControlButtonChange fades
            // this image out again.
            if (commonAtlas != null)
                exerciseParametersDescriptor.CategoryImage.sprite = commonAtlas.GetSprite(paramDB.Categories.Find(x => x.Id.Equals(param.Category)).Icon);

            //FADE IN
            exerciseParametersDescriptor.CategoryImage
                //FADE IN
                .CrossFadeAlpha
                (1f, 0.4f, false);
        }

        /// <summary>
        /// Rellena el componente con la información proporcionada en el evento.
        /// </summary>
        /// <param name="paramValue"> Información del valor de entrada. </param>
        private void OnParamValueChange(TellaDor.Configuration.ExerciseParamValue paramValue)
        {
            // si es escena no configurada, recuperar el valor actual a partir de el ID de la Scene previa
            if (paramValue.Value == "-1")
            {
                // A Value of "-1" marks an option that was not configured on this pass, so the
                // value already stored for the same ID is shown instead. For example, a
                // weatherType event with Value -1 is swapped for WeatherInScene.parameterValue.
                // When nothing is stored, or GetCurrentParam does not list the ID, the -1 event
                // itself is shown and stored.
                TellaDor.Configuration.ExerciseParamValue current = GetCurrentParam(paramValue.ID);
                if (current != null)
                {
                    paramValue = current;
                }
            }

            // Hiding the button marks the switch from the help view to the value view that
            // OnControlButtonChange set up.
            exerciseParametersDescriptor.ParamDataButton.SetActive(false);

            if (commonAtlas != null)
            {
                // Unlike OnControlButtonChange, the head background is assigned even when the name
                // is null or empty. The sprite becomes whatever the atlas lookup returns for that
                // name, which is null when the atlas has no sprite by that name.
                exerciseParametersDescriptor.HeadBackground.sprite = commonAtlas.GetSprite(paramValue.HeadBackground);
            }

            // Reactivates rows that OnControlButtonChange hid, but only those whose current text
            // passes the IsNotNull check. Their texts are rewritten later in this same call by
            // RefreshParameterInformation, reached through SaveCurrentsParameters, before the
            // frame is drawn.
            foreach (Text desLab in exerciseParametersDescriptor.DescriptionsRowLabel)
            {
                if (desLab.text.IsNotNull())
                {
                    desLab.gameObject.SetActive(true);
                }
            }

            foreach (Text desText in exerciseParametersDescriptor.DescriptionsRowText)
            {
                if (desText.text.IsNotNull())
                {
                    desText.gameObject.SetActive(true);
                }
            }

            // Title and description come from the option value itself. The header row is written
            // later by RefreshParameterInformation, so all three change within this one call.
            exerciseParametersDescriptor.ParamTitle.text = Localization.Get(paramValue.Title);
            exerciseParametersDescriptor.ParamDescription.text = Localization.Get(paramValue.Description);

            // Product model and language are read from the configuration on every value event.
            // Both must be non-null, because they are lowercased in the test below.
            string product = _configuration.GetStrValue("Configuration_ProductModel");
            string language = _configuration.GetStrValue("Configuration_Language");

            // si es la opción de vehículos (para verificar si es camión de reparto en su descripción)
            if (paramValue.ID.ToLower().Equals("vehicletype"))
            {
                // Remembers the localized vehicle title. Later chargetype events compare this
                // text, so a vehicleType event must come before them for the replacement texts
                // below to apply.
                vehicle = Localization.Get(paramValue.Title);
            }

            // es el vehículo Camión de Reparto
            if (paramValue.ID.ToLower().Equals("chargetype") && vehicle.IsNotNull() && product.ToLower().Equals("st") && language.ToLower().Equals("es-mx") && vehicle.ToLower().Equals("c. reparto"))
            {
                // The replacement texts for chargetype apply only when every part of the condition
                // holds: product model st, language es-mx and the remembered vehicle title c.
                // reparto. All three are compared lowercased, so a title such as C. Reparto still
                // matches. RefreshParameterInformation repeats the same test for the header row,
                // which it writes after this.
                exerciseParametersDescriptor.ParamTitle.text = Localization.Get("Locution_0624");
                exerciseParametersDescriptor.ParamDescription.text = Localization.Get("Locution_0625");
                exerciseParametersDescriptor.DescriptionRowHeaderLabel.text = Localization.Get("Locution_0624");
            }

            // Called before SaveCurrentsParameters, so for dependent keys the icon comes from the
            // scenario or vehicle stored by earlier events, not from this value. A vehicleType or
            // scenario event uses its own Icon. If either atlas is still loading, the value is
            // parked in loadParamSprite and drawn when an atlas callback arrives.
            LoadCurrentIcon(exerciseParametersDescriptor.ParamSprite, paramValue);

            if (!string.IsNullOrEmpty(paramValue.MiniIcon))
            {
                if (commonAtlas != null)
                {
                    if (paramValue.ID.Equals("weatherIntensity"))
                    {
                        if (exerciseParametersDescriptor.WeatherInScene.parameterValue.IsNotNull())
                        {
                            exerciseParametersDescriptor.ParamMiniSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.WeatherInScene.parameterValue.MiniIcon + paramValue.MiniIcon);
                        }
                    }
                    else
                    {
                        exerciseParametersDescriptor.ParamMiniSprite.sprite = commonAtlas.GetSprite(paramValue.MiniIcon);
                    }

                    // The fade-in lasts 1.8 seconds. When the value has no MiniIcon, the else
                    // branch fades the mini sprite out in 0.4 seconds instead of clearing it, so
                    // its old image returns if a later value fades it back in without replacing
                    // it.
                    exerciseParametersDescriptor.ParamMiniSprite
                    //FADE IN
                    .CrossFadeAlpha
                    (1f, 1.8f, false);
                }
            }
            else
            {
                //FADE OUT
                exerciseParametersDescriptor.ParamMiniSprite.CrossFadeAlpha(0f, 0.4f, false);
            }

            // Stores the possibly substituted value in its slot and redraws the category icons and
            // the description rows. This comes after the text updates so that
            // RefreshParameterInformation writes the header label last.
            SaveCurrentsParameters(paramValue);
        }

        /// <summary>
        /// Refreshes all vehicle's information, used due to remove one seat option.
        /// </summary>
        /// <param name="pValue"> Información del valor de entrada. </param>
        private void OnParamValueRefresh(RefreshParamValues pValue)
        {
            // Unlike OnParamValueChange, this path changes no title, description, button, mini
            // sprite or large icon. It only stores the value and redraws the category group and
            // rows through SaveCurrentsParameters, so a value can be refreshed without replacing
            // what the panel currently describes.
            TellaDor.Configuration.ExerciseParamValue aValue = pValue;
            // si es escena no configurada, recuperar el valor actual a partir de el ID de la Scene previa
            if (aValue.Value == "-1")
            {
                // The same -1 substitution as in OnParamValueChange: a value that was not
                // configured falls back to what is already stored for its ID, if anything is.
                TellaDor.Configuration.ExerciseParamValue current = GetCurrentParam(aValue.ID);
                if (current != null)
                {
                    aValue = current;
                }
            }

            SaveCurrentsParameters(aValue);
        }

        /// <summary>
        /// Gets a param object from current selected parameters
        /// </summary>
        /// <param name="key"> The scene current key </param>
        /// <returns></returns>
        private TellaDor.Configuration.ExerciseParamValue GetCurrentParam(string key)
        {
            // Returns the value stored in the descriptor slot for a key, or null for any key not
            // listed. Keys match case-sensitively, so weatherType matches but WeatherType does
            // not.
            TellaDor.Configuration.ExerciseParamValue selected = null;

            switch (key)
            {
                case "scenario":
                    selected = exerciseParametersDescriptor.SceneInScene.parameterValue;
                    break;
                case "vehicleType":
                    selected = exerciseParametersDescriptor.VehicleInVehicle.parameterValue;
                    break;
                case "spawnPoint":
                    selected = exerciseParametersDescriptor.SpawnPointInScene.parameterValue;
                    break;
                case "sessionTime":
                    selected = exerciseParametersDescriptor.TimeInScene.parameterValue;
                    break;
                case "dayTime":
                    selected = exerciseParametersDescriptor.DayTimeInScene.parameterValue;
                    break;
                case "transmissionType":
                    selected = exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue;
                    break;
                case "weatherType":
                    selected = exerciseParametersDescriptor.WeatherInScene.parameterValue;
                    break;
                case "weatherIntensity":
                    selected = exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue;
                    break;
                case "weightCharge":
                    selected = exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue;
                    break;
                case "chargeViscosity":
                    selected = exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue;
                    break;
                case "positionCharge":
                    selected = exerciseParametersDescriptor.ChargePositionInVehicle.parameterValue;
                    break;
                case "latPositionCharge":
                    selected = exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue;
                    break;
                case "verPositionCharge":
                    selected = exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue;
                    break;
                case "chargeType":
                    selected = exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue;
                    break;
                case "windDirection":
                    selected = exerciseParametersDescriptor.WindDirectionInScene.parameterValue;
                    break;
                case "windIntensity":
                    selected = exerciseParametersDescriptor.WindIntensityInScene.parameterValue;
                    break;
                case "snowThickness":
                    selected = exerciseParametersDescriptor.SnowThicknessInScene.parameterValue;
                    break;
                case "trafficIntensity":
                    selected = exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue;
                    break;
                case "abs":
                    selected = exerciseParametersDescriptor.AbsInVehicle.parameterValue;
                    break;
                case "asr":
                    selected = exerciseParametersDescriptor.AsrInVehicle.parameterValue;
                    break;
                case "esp":
                    selected = exerciseParametersDescriptor.EspInVehicle.parameterValue;
                    break;
                case "parkingSensor":
                    selected = exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue;
                    break;
                case "blindSpotSensor":
                    selected = exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue;
                    break;
                case "cruiseSpeed":
                    selected = exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue;
                    break;
                case "speedLimiter":
                    selected = exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue;
                    break;
                case "brakeAssistant":
                    selected = exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterValue;
                    break;
                // Keys must be spelled exactly as listed here, including the upper-case ones, to
                // find a stored value. Any other spelling falls through and returns null.
                case "CHAINS":
                    selected = exerciseParametersDescriptor.ChainsInVehicle.parameterValue;
                    break;
                case "INCLINOMETER":
                    selected = exerciseParametersDescriptor.InclinometerInVehicle.parameterValue;
                    break;
                case "BREATHALYZER_LEVEL":
                    selected = exerciseParametersDescriptor.BreathalyzerInUser.parameterValue;
                    break;
                case "TIREDNESS_LEVEL":
                    selected = exerciseParametersDescriptor.TirednessInUser.parameterValue;
                    break;
            }

            // A null result makes both -1 handlers keep the incoming value unchanged.
            return selected;
        }

        /// <summary>
        /// Refresh icon when atlas loaded or defined
        /// </summary>
        /// <param name="paramSprite">  the image component to set values </param>
        /// <param name="paramValue">  the object with the information of the item to load icon from atlas </param>
        private void LoadCurrentIcon(UnityEngine.UI.Image paramSprite, TellaDor.Configuration.ExerciseParamValue paramValue)
        {
            // Both atlases must be ready, because the branches below use either one. Otherwise
            // only this latest value is kept, replacing any value parked earlier, and the atlas
            // ready callbacks pass it back here.
            if (vehiclesAtlas == null || commonAtlas == null)
            {
                loadParamSprite = paramValue;
                return;
            }

            // Switches on the exact ID. scenario and vehicleType show their own Icon, from the
            // common and the vehicles atlas respectively. Other listed keys show the icon of the
            // stored scenario or vehicle, so the large sprite shows what the option belongs to.
            // IDs not listed reach default and leave the sprite untouched.
            switch (paramValue.ID)
            {
                case "scenario":
                    paramSprite.sprite = commonAtlas.GetSprite(paramValue.Icon);
                    break;

                case "vehicleType":
                    paramSprite.sprite = vehiclesAtlas.GetSprite(paramValue.Icon);
                    break;
                case "spawnPoint":
                    // Scene-dependent keys need a stored scenario. Until a scenario event has been
                    // saved, these options keep the previous large image.
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                    {
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    }
                    break;
                case "sessionTime":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                    {
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    }
                    break;
                case "dayTime":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                    {
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    }
                    break;
                case "weatherType":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                    {
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    }
                    break;
                case "weatherIntensity":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                    {
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    }
                    break;
                case "windIntensity":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                    {
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    }
                    break;
                case "windDirection":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                    {
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    }
                    break;
                case "snowThickness":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                    {
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    }
                    break;
                case "trafficIntensity":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                    {
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    }
                    break;
                case "transmissionType":
                    // Vehicle-dependent keys read the stored vehicle's Icon from the vehicles
                    // atlas. The chargeType case of SaveCurrentsParameters can rewrite that Icon,
                    // and the new image then carries over to later vehicle options.
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "chargeType":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "weightCharge":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "chargeViscosity":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "positionCharge":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "latPositionCharge":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "verPositionCharge":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "abs":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "asr":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "esp":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "blindSpotSensor":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "cruiseSpeed":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "speedLimiter":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "brakeAssistant":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "parkingSensor":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "inclinometer":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "chains":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                // The user keys breathalyzer and tiredness also show the stored vehicle's icon,
                // matching SaveCurrentsParameters, which fills their rows from the vehicle.
                case "breathalyzer":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                case "tiredness":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                    {
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    }
                    break;
                // Any other ID, including one that differs only in letter case, changes nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// Almacena los valores de los parametros seleccionados dependiendo del parametro seleccionado.
        /// </summary>
        /// <param name="paramValue"> Información del valor de entrada. </param>
        private void SaveCurrentsParameters(TellaDor.Configuration.ExerciseParamValue paramValue)
        {
            // ICONOS GRANDES DNDO CADA ICON
            switch (paramValue.ID)
            {
                // Each case follows one pattern. It stores the value in its descriptor slot, fades
                // out the other five icon groups and fades in its own group. It then fills the
                // description rows from the stored scenario (scene and ambient keys) or the stored
                // vehicle (vehicle, advanced, pickup and user keys). IDs not listed do nothing.
                case "scenario":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue == null)
                    {
                        exerciseParametersDescriptor.SceneInScene.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    // The slot keeps the object passed to this method, not a copy. Later changes
                    // to it, such as the tanker Icon or the traffic MiniIcon reset in
                    // ShowAmbientIcon2, therefore stay on the stored value.
                    exerciseParametersDescriptor.SceneInScene.parameterValue = paramValue;
                    // Traffic icons appear only while the stored scenario's HasTraffic equals the
                    // string "1". Any other string counts as no traffic. ShowAmbientIcon2 reads
                    // this flag, so it keeps its value until another scenario is stored.
                    hasTraffic = exerciseParametersDescriptor.SceneInScene.parameterValue.HasTraffic.Equals("1");
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideAmbientCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    // Scenario, spawn point and session time share the scene group. The rows then
                    // come from the scenario itself.
                    ShowSceneIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;

                case "spawnPoint":
                    if (exerciseParametersDescriptor.SpawnPointInScene.parameterValue == null)
                    {
                        exerciseParametersDescriptor.SpawnPointInScene.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.SpawnPointInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideAmbientCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowSceneIcon2(); // MOSTRAR
                    // The rows are drawn from the stored scenario, so this case relies on a
                    // scenario having been stored first. RefreshParameterInformation reads its
                    // AdditionalInfo without a null check.
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;

                case "sessionTime":
                    if (exerciseParametersDescriptor.TimeInScene.parameterValue == null)
                    {
                        exerciseParametersDescriptor.TimeInScene.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.TimeInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideAmbientCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowSceneIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;

                case "dayTime":
                    if (exerciseParametersDescriptor.DayTimeInScene.parameterValue == null)
                    {
                        exerciseParametersDescriptor.DayTimeInScene.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    // dayTime, wind intensity, wind direction, snow thickness, traffic intensity,
                    // weather type and weather intensity form the ambient group. They hide the
                    // scene group instead of showing it, yet the rows still describe the scenario.
                    exerciseParametersDescriptor.DayTimeInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideSceneCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAmbientIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;

                case "windIntensity":
                    if (exerciseParametersDescriptor.WindIntensityInScene.parameterValue == null)
                    {
                        exerciseParametersDescriptor.WindIntensityInScene.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.WindIntensityInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideSceneCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAmbientIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;

                case "windDirection":
                    if (exerciseParametersDescriptor.WindDirectionInScene.parameterValue == null)
                    {
                        exerciseParametersDescriptor.WindDirectionInScene.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.WindDirectionInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideSceneCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAmbientIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;

                case "snowThickness":
                    if (exerciseParametersDescriptor.SnowThicknessInScene.parameterValue == null)
                    {
                        exerciseParametersDescriptor.SnowThicknessInScene.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.SnowThicknessInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideSceneCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAmbientIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;

                case "trafficIntensity":
                    if (exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue == null)
                    {
                        exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideSceneCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAmbientIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;

                case "weatherType":
                    if (exerciseParametersDescriptor.WeatherInScene.parameterValue == null)
                    {
                        exerciseParametersDescriptor.WeatherInScene.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.WeatherInScene.parameterValue = paramValue;
                    // Chain icons depend on the weather. AllowsChains equal to "1" enables them in
                    // ShowPickupVehicleIcon2. A later weather change updates the flag, but the
                    // pickup group is only redrawn on the next chains or inclinometer event.
                    hasChainsAvailable = exerciseParametersDescriptor.WeatherInScene.parameterValue.AllowsChains.Equals("1");
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideSceneCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAmbientIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;

                case "weatherIntensity":
                    if (exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue == null)
                    {
                        exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    // Storing the intensity lets ShowAmbientIcon2 combine it with the weather
                    // type's MiniIcon when that type reports HasIntensity "1".
                    exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideSceneCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAmbientIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;

                case "vehicleType":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.VehicleInVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    // vehicleType recomputes every vehicle-dependent flag from the database entry
                    // found by the option's Value. The flags keep these values until the next
                    // vehicleType event, so choosing another vehicle also re-gates icons whose
                    // values were stored earlier.
                    exerciseParametersDescriptor.VehicleInVehicle.parameterValue = paramValue;
                    // vehicle has allowable load
                    chargeTypeVisible = exerciseWithLoadParams && vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).AllowableLoadType();

                    // Each flag repeats the lookup with the same menu key, and the entry must
                    // exist, because its methods are called directly. chargeTypeVisible also needs
                    // exerciseWithLoadParams, so the charge type and charge level icons stay
                    // hidden in exercises without WEIGHT_CHARGE, even for vehicles that allow a
                    // load.
                    blindSpotVisible = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).BlindSpotOnBoardOnBoard();

                    cruiseSpeedVisible = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).CruiseSpeedOnBoard();

                    parkingSensorVisible = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).ParkingSensorOnBoard();

                    brakeAssistantVisible = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).BrakeAssistantDevice();

                    limiterSpeed = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).SpeedLimiterOnBoard();

                    chargeViscosityVisible = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).AllowableLoadViscosity();

                    // The snow flag comes from the vehicle, even though it gates the snow icon in
                    // the ambient group drawn by ShowAmbientIcon2.
                    snowThickness = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).HasSnowThickness();

                    longitudinalPositionVisible = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).LongitudinalLoadPosition();

                    verticalPositionVisible = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).VerticalLoadPosition();

                    lateralPositionVisible = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).LateralLoadPosition();

                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2(); // MOSTRAR
                    // The rows for this and the other vehicle keys come from the stored vehicle's
                    // AdditionalInfo, which must be present once any vehicle option is saved.
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "transmissionType":
                    if (exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "weightCharge":
                    if (exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "chargeViscosity":
                    if (exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "positionCharge":
                    if (exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    // positionCharge is stored in the longitudinal slot, which ShowVehicleIcon2
                    // draws when longitudinalPositionVisible is set. The combined
                    // ChargePositionInVehicle image is driven only by the three position flags.
                    exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "latPositionCharge":
                    if (exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "verPositionCharge":
                    if (exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "chargeType":
                    if (exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue = paramValue;

                    // ICONO CAMBIANTE CON LIQUIDO Y CON CHARGE PARA DANGEROUS_LIQUID
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.IsNotNull() && exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value == "TANKER_TRUCK")
                    {
                        if (paramValue.Value.Equals("DANGEROUS_LIQUID"))
                        {
                            exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon = "GP_CamArtCistPeligroso2";
                            LoadCurrentIcon(exerciseParametersDescriptor.ParamSprite, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                        }
                        else if (paramValue.Value.Equals("LIQUID"))
                        {
                            exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon = "GP_CamArtCist";
                            LoadCurrentIcon(exerciseParametersDescriptor.ParamSprite, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                        }
                    }

                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "abs":
                    if (exerciseParametersDescriptor.AbsInVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.AbsInVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.AbsInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    // abs, asr, esp, speed limiter, brake assistant, parking sensor, cruise speed
                    // and blind spot form the advanced group. abs, asr and esp appear whenever a
                    // value is stored. The others also need their flag from the last vehicleType
                    // event.
                    ShowAdvancedVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "asr":
                    if (exerciseParametersDescriptor.AsrInVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.AsrInVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.AsrInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAdvancedVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "esp":
                    if (exerciseParametersDescriptor.EspInVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.EspInVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.EspInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAdvancedVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "speedLimiter":
                    if (exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAdvancedVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "brakeAssistant":
                    if (exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAdvancedVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "parkingSensor":
                    if (exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAdvancedVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "cruiseSpeed":
                    if (exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAdvancedVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "blindSpotSensor":
                    if (exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAdvancedVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "chains":
                    if (exerciseParametersDescriptor.ChainsInVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.ChainsInVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.ChainsInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    // chains and inclinometer form the pickup group drawn by
                    // ShowPickupVehicleIcon2. The chains icon also needs hasChainsAvailable from
                    // the last weatherType event.
                    ShowPickupVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "inclinometer":
                    if (exerciseParametersDescriptor.InclinometerInVehicle.parameterValue == null)
                    {
                        exerciseParametersDescriptor.InclinometerInVehicle.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.InclinometerInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    ShowPickupVehicleIcon2(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "breathalyzer":
                    if (exerciseParametersDescriptor.BreathalyzerInUser.parameterValue == null)
                    {
                        exerciseParametersDescriptor.BreathalyzerInUser.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.BreathalyzerInUser.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HidePickupVehicleCategoryImages();
                    // breathalyzer and tiredness form the user group. Their rows still describe
                    // the stored vehicle.
                    ShowUserCategoryImages(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                case "tiredness":
                    if (exerciseParametersDescriptor.TirednessInUser.parameterValue == null)
                    {
                        exerciseParametersDescriptor.TirednessInUser.parameterValue = new Configuration.ExerciseParamValue();
                    }

                    exerciseParametersDescriptor.TirednessInUser.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowUserCategoryImages(); // MOSTRAR
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
            }
        }

        /// <summary>
        /// Muestra con animación los íconos que tiene seleccionados el escenario actual.
        /// </summary>
        private void ShowVehicleIcon2()
        {
            // This method, ShowSceneIcon2, ShowAmbientIcon2, ShowAdvancedVehicleIcon2 and
            // ShowUserCategoryImages all start with the same footer step. They look up the footer
            // sprite by a fixed name and fade it in over 0.4 seconds, or fade it out if the atlas
            // lacks it. Without the common atlas the footer is left alone.
            if (commonAtlas != null)
            {
                Sprite fooBack = commonAtlas.GetSprite("GP_Divfooter1");
                if (fooBack.IsNotNull())
                {
                    exerciseParametersDescriptor.FootBackground.sprite = fooBack;
                    exerciseParametersDescriptor.FootBackground
                        // FADE IN
                        .CrossFadeAlpha(1f, 0.4f, false);
                }
                else
                {
                    exerciseParametersDescriptor.FootBackground
                        //FADE Out
                        .CrossFadeAlpha(0f, 0.4f, false);
                }
            }

            // The viscosity image also leaves the layout when it is hidden. With ignoreLayout
            // true, the parent layout group skips it, so neighbouring icons close the gap. It
            // rejoins the layout before fading in. Sprite names append _icon2 to the stored
            // MiniIcon, so MiniIcon V gives V_icon2.
            if (exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue.IsNotNull()
                && commonAtlas != null && chargeViscosityVisible)
            {
                exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.gameObject.GetComponent<UnityEngine.UI.LayoutElement>().ignoreLayout = false;
                exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
                exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.gameObject.GetComponent<UnityEngine.UI.LayoutElement>().ignoreLayout = true;
            }

            // No sprite is set on the combined charge position image. It only toggles layout and
            // alpha, and it shows when the vehicle supports any one of the three positions, so a
            // vehicle with only a lateral position still shows it.
            if (longitudinalPositionVisible || verticalPositionVisible || lateralPositionVisible)
            {
                exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage.gameObject.GetComponent<UnityEngine.UI.LayoutElement>().ignoreLayout = false;
                exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage
                      // FADE IN
                      .CrossFadeAlpha(1f, 0.4f, false);
            }
            else
            {
                exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage.gameObject.GetComponent<UnityEngine.UI.LayoutElement>().ignoreLayout = true;
                exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            // Each axis icon needs both a stored value and its vehicle flag. A value stored while
            // the flag was true is hidden again once a vehicle without that axis is chosen.
            if (exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue.IsNotNull()
                && commonAtlas != null && longitudinalPositionVisible)
            {
                exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue.IsNotNull()
                && commonAtlas != null && lateralPositionVisible)
            {
                exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue.IsNotNull()
                && commonAtlas != null && verticalPositionVisible)
            {
                exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            // Charge level uses chargeTypeVisible, the same flag as charge type, so both appear
            // only for exercises with WEIGHT_CHARGE and vehicles whose AllowableLoadType is true.
            if (exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue.IsNotNull()
                && commonAtlas != null && chargeTypeVisible)
            {
                exerciseParametersDescriptor.ChargeLevelInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.ChargeLevelInVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.ChargeLevelInVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            // Transmission has no vehicle flag: any stored value shows its icon.
            if (exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue.IsNotNull()
                && commonAtlas != null)
            {
                exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue.IsNotNull()
                && commonAtlas != null
                && chargeTypeVisible)
            {
                exerciseParametersDescriptor.ChargeTypeInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.ChargeTypeInVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.ChargeTypeInVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }
        }

        /// <summary>
        /// Muestra con animación los íconos que tiene seleccionados el escenario actual.
        /// </summary>
        private void ShowPickupVehicleIcon2()
        {
            // Unlike the other Show methods, this one leaves the footer untouched. Chains need
            // hasChainsAvailable, which the last weatherType event sets. The inclinometer only
            // needs a stored value and the common atlas.
            if (exerciseParametersDescriptor.ChainsInVehicle.parameterValue.IsNotNull()
                && commonAtlas != null && hasChainsAvailable)
            {
                exerciseParametersDescriptor.ChainsInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.ChainsInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.ChainsInVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.ChainsInVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.InclinometerInVehicle.parameterValue.IsNotNull()
                && commonAtlas != null)
            {
                exerciseParametersDescriptor.InclinometerInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.InclinometerInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.InclinometerInVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.InclinometerInVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }
        }

        /// <summary>
        /// Muestra con animación los íconos de los asistentes del vehículo.
        /// </summary>
        private void ShowAdvancedVehicleIcon2()
        {
            if (commonAtlas != null)
            {
                Sprite fooBack = commonAtlas.GetSprite("GP_Divfooter1");
                if (fooBack.IsNotNull())
                {
                    exerciseParametersDescriptor.FootBackground.sprite = fooBack;
                    exerciseParametersDescriptor.FootBackground
                        // FADE IN
                        .CrossFadeAlpha
                        (1f, 0.4f, false);
                }
                else
                {
                    exerciseParametersDescriptor.FootBackground
                        // FADE Out
                        .CrossFadeAlpha
                        (0f, 0.4f, false);
                }
            }

            // abs, asr and esp have no vehicle flag and appear whenever a value is stored. The
            // five assistant icons below also need the matching flag from the last vehicleType
            // event.
            if (exerciseParametersDescriptor.AbsInVehicle.parameterValue.IsNotNull()
                && commonAtlas != null)
            {
                exerciseParametersDescriptor.AbsInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.AbsInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.AbsInVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.AbsInVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.AsrInVehicle.parameterValue.IsNotNull()
                && commonAtlas != null)
            {
                exerciseParametersDescriptor.AsrInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.AsrInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.AsrInVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.AsrInVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.EspInVehicle.parameterValue.IsNotNull()
                && commonAtlas != null)
            {
                exerciseParametersDescriptor.EspInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.EspInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.EspInVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.EspInVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue.IsNotNull()
                && commonAtlas != null && blindSpotVisible)
            {
                exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue.IsNotNull()
                && commonAtlas != null && parkingSensorVisible)
            {
                exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterValue.IsNotNull()
                && commonAtlas != null && brakeAssistantVisible)
            {
                exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            // The speed limiter uses limiterSpeed, which SaveCurrentsParameters takes from
            // SpeedLimiterOnBoard of the selected vehicle.
            if (exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue.IsNotNull()
                && commonAtlas != null && limiterSpeed)
            {
                exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue.IsNotNull()
                && commonAtlas != null && cruiseSpeedVisible)
            {
                exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }
        }

        /// <summary>
        /// Muestra con animación los íconos que tiene seleccionados el escenario actual.
        /// </summary>
        private void ShowSceneIcon2()
        {
            if (commonAtlas != null)
            {
                Sprite fooBack = commonAtlas.GetSprite("GP_Divfooter1");
                if (fooBack.IsNotNull())
                {
                    exerciseParametersDescriptor.FootBackground.sprite = fooBack;
                    exerciseParametersDescriptor.FootBackground
                        // FADE IN
                        .CrossFadeAlpha
                        (1f, 0.4f, false);
                }
                else
                {
                    exerciseParametersDescriptor.FootBackground
                        // FADE Out
                        .CrossFadeAlpha
                        (0f, 0.4f, false);
                }
            }

            // Only spawn point and session time have images in this group. The scenario itself
            // appears through the large ParamSprite, set by LoadCurrentIcon.
            if (exerciseParametersDescriptor.SpawnPointInScene.parameterValue.IsNotNull()
                && commonAtlas != null)
            {
                exerciseParametersDescriptor.SpawnPointInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SpawnPointInScene.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.SpawnPointInScene.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.SpawnPointInScene.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.TimeInScene.parameterValue.IsNotNull()
                && commonAtlas != null)
            {
                exerciseParametersDescriptor.TimeInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.TimeInScene.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.TimeInScene.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.TimeInScene.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }
        }

        /// <summary>
        /// Muestra con animación los íconos que tiene seleccionados el usuario actual.
        /// </summary>
        private void ShowUserCategoryImages()
        {
            if (commonAtlas != null)
            {
                Sprite fooBack = commonAtlas.GetSprite("GP_Divfooter1");
                if (fooBack.IsNotNull())
                {
                    exerciseParametersDescriptor.FootBackground.sprite = fooBack;
                    exerciseParametersDescriptor.FootBackground
                        // FADE IN
                        .CrossFadeAlpha
                        (1f, 0.4f, false);
                }
                else
                {
                    exerciseParametersDescriptor.FootBackground
                        // FADE Out
                        .CrossFadeAlpha
                        (0f, 0.4f, false);
                }
            }

            // Both user icons depend only on a stored value and the common atlas; no vehicle flag
            // gates them.
            if (exerciseParametersDescriptor.BreathalyzerInUser.parameterValue.IsNotNull()
                && commonAtlas != null)
            {
                exerciseParametersDescriptor.BreathalyzerInUser.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.BreathalyzerInUser.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.BreathalyzerInUser.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.BreathalyzerInUser.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.TirednessInUser.parameterValue.IsNotNull()
                && commonAtlas != null)
            {
                exerciseParametersDescriptor.TirednessInUser.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.TirednessInUser.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.TirednessInUser.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.TirednessInUser.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }
        }

        /// <summary>
        /// Muestra con animación los íconos del ambiente.
        /// </summary>
        private void ShowAmbientIcon2()
        {
            if (commonAtlas != null)
            {
                Sprite fooBack = commonAtlas.GetSprite("GP_Divfooter1");
                if (fooBack.IsNotNull())
                {
                    exerciseParametersDescriptor.FootBackground.sprite = fooBack;
                    exerciseParametersDescriptor.FootBackground
                        // FADE IN
                        .CrossFadeAlpha
                        (1f, 0.4f, false);
                }
                else
                {
                    exerciseParametersDescriptor.FootBackground
                        // FADE Out
                        .CrossFadeAlpha
                        (0f, 0.4f, false);
                }
            }

            if (exerciseParametersDescriptor.WeatherInScene.parameterValue.IsNotNull()
                && commonAtlas != null)
            {
                // TIPO CLIMA 00, 01, 02 MAS I EN WEATHERINTENSITYINSCENE
                if (exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue.IsNotNull() && exerciseParametersDescriptor.WeatherInScene.parameterValue.HasIntensity.Equals("1"))
                {
                    exerciseParametersDescriptor.WeatherInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.WeatherInScene.parameterValue.MiniIcon + exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue.MiniIcon + "_icon2");
                }
                else
                {
                    // TIPO CLIMA 00, 01, 02
                    exerciseParametersDescriptor.WeatherInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.WeatherInScene.parameterValue.MiniIcon + "_icon2");
                }
                exerciseParametersDescriptor.WeatherInScene.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.WeatherInScene.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.DayTimeInScene.parameterValue.IsNotNull()
                && commonAtlas != null)
            {
                exerciseParametersDescriptor.DayTimeInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.DayTimeInScene.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.DayTimeInScene.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.DayTimeInScene.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.WindIntensityInScene.parameterValue.IsNotNull()
                && commonAtlas != null)
            {
                exerciseParametersDescriptor.WindIntensityInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.WindIntensityInScene.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.WindIntensityInScene.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.WindIntensityInScene.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.WindDirectionInScene.parameterValue.IsNotNull()
                && commonAtlas != null)
            {
                exerciseParametersDescriptor.WindDirectionInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.WindDirectionInScene.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.WindDirectionInScene.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                exerciseParametersDescriptor.WindDirectionInScene.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }

            // Snow needs the snow flag taken from the selected vehicle. Besides the fade, the
            // GameObject is activated before fading in and deactivated right after the fade-out
            // starts.
            if (exerciseParametersDescriptor.SnowThicknessInScene.parameterValue.IsNotNull()
                && commonAtlas != null && snowThickness)
            {
                exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SnowThicknessInScene.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.gameObject.SetActive(true);
                exerciseParametersDescriptor.SnowThicknessInScene.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 0.4f, false);
            }
            else if (exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.IsNotNull())
            {
                exerciseParametersDescriptor.SnowThicknessInScene.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
                // Deactivating straight away removes the image without showing the 0.4-second
                // fade-out. The null check on the else branch skips both steps when no snow image
                // is assigned.
                exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.gameObject.SetActive(false);
            }

            // Traffic appears only while the stored scenario reports traffic, through hasTraffic.
            if (exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue.IsNotNull()
                && commonAtlas != null && hasTraffic)
            {
                exerciseParametersDescriptor.TrafficIntensityInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.TrafficIntensityInScene.parameterImage
                    // FADE IN
                    .CrossFadeAlpha(1f, 1.8f, false);
            }
            else
            {
                if (exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue.IsNotNull())
                {
                    // When traffic is hidden, the stored value's MiniIcon is overwritten with a
                    // fixed name. The slot holds the same object that SaveCurrentsParameters
                    // received, so the name stays changed. If traffic becomes visible again before
                    // a new trafficIntensity event, that fixed name is used.
                    exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue.MiniIcon = "GP_Traffic00";
                }
                exerciseParametersDescriptor.TrafficIntensityInScene.parameterImage
                    // FADE Out
                    .CrossFadeAlpha(0f, 0.4f, false);
            }
        }

        /// <summary>
        /// Rellena el componente con la información proporcionada en el evento.
        /// </summary>
        /// <param name="paramValue">parámetro con información que se muestra </param>
        /// <param name="currentVehicleOrScene"> Contiene los últimos detalles de vehículo o escena </param>
        private void RefreshParameterInformation(TellaDor.Configuration.ExerciseParamValue paramValue, TellaDor.Configuration.ExerciseParamValue currentVehicleOrScene)
        {
            // The header label uses the option's own title in upper case, while the rows below
            // describe currentVehicleOrScene. The header therefore names the option, and the rows
            // describe the scenario or vehicle it belongs to.
            exerciseParametersDescriptor.DescriptionRowHeaderLabel.text = Localization.Get(paramValue.Title).ToUpper();

            string product = _configuration.GetStrValue("Configuration_ProductModel");
            string language = _configuration.GetStrValue("Configuration_Language");

            // es el vehículo Camión de Reparto
            if (paramValue.ID.ToLower().Equals("chargetype") && vehicle.IsNotNull() && product.ToLower().Equals("st") && language.ToLower().Equals("es-mx") && vehicle.ToLower().Equals("c. reparto"))
            {
                // The same condition as in OnParamValueChange. It is applied here again because
                // the generic header written just above would otherwise replace the header set
                // there.
                exerciseParametersDescriptor.DescriptionRowHeaderLabel.text = Localization.Get("Locution_0624").ToUpper();
            }

            // Row i takes AdditionalInfo entry i. With 4 label rows and 2 entries, rows 0 and 1
            // are filled and rows 2 and 3 are blanked. An entry whose key fails the IsNotNull
            // check keeps the row's previous text, and so does a null value in the value column.
            for (int i = 0; i < exerciseParametersDescriptor.DescriptionsRowLabel.Length; i++)
            {
                // currentVehicleOrScene and its AdditionalInfo array must be non-null, because
                // Length is read directly.
                if (currentVehicleOrScene.AdditionalInfo.Length > i)
                {
                    if (currentVehicleOrScene.AdditionalInfo[i].key.IsNotNull())
                    {
                        exerciseParametersDescriptor.DescriptionsRowLabel[i].text = Localization.Get(currentVehicleOrScene.AdditionalInfo[i].key).ToUpper();
                        // The value column is written only when the text array reaches row i and
                        // the value is set. Labels and values both pass through Localization.Get
                        // and are upper-cased.
                        if (i < exerciseParametersDescriptor.DescriptionsRowText.Length && currentVehicleOrScene.AdditionalInfo[i].value != null)
                        {
                            exerciseParametersDescriptor.DescriptionsRowText[i].text = Localization.Get(currentVehicleOrScene.AdditionalInfo[i].value).ToUpper();
                        }
                    }
                }
                else
                {
                    // Rows beyond the entries are set to empty strings, so text from a longer
                    // earlier list does not remain under a shorter one.
                    exerciseParametersDescriptor.DescriptionsRowLabel[i].text = string.Empty;
                    if (i < exerciseParametersDescriptor.DescriptionsRowText.Length)
                        exerciseParametersDescriptor.DescriptionsRowText[i].text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Handles the atlas ready event and sets sprites for previous declared atlas fields
        /// </summary>
        /// <param name="atlas">the atlas object</param>
        private void HandleOnAtlasReady(UnityEngine.Object atlas)
        {
            // Runs when the vehicles atlas finishes loading. The cast expects the loaded object to
            // be a SpriteAtlas.
            vehiclesAtlas = (SpriteAtlas)atlas;

            // if a sprite was requested while the atlas was loading, fetch it now
            if (loadParamSprite != null)
            {
                // Retries the icon that LoadCurrentIcon parked. If the common atlas is still
                // missing, LoadCurrentIcon parks the value again, and the next line then clears
                // the pending value in either case.
                LoadCurrentIcon(exerciseParametersDescriptor.ParamSprite, loadParamSprite);
                loadParamSprite = null; // supress pending load flag
            }
        }

        /// <summary>
        /// Common atlas on ready event.
        /// </summary>
        /// <param name="atlas"> data object </param>
        private void OnSceneAtlasReady(UnityEngine.Object atlas)
        {
            // The same handling for the common atlas. As soon as this field is set, every handler
            // and Show method above starts taking sprites from it.
            commonAtlas = (SpriteAtlas)atlas;

            // if a sprite was requested while the atlas was loading, fetch it now
            if (loadParamSprite != null)
            {
                LoadCurrentIcon(exerciseParametersDescriptor.ParamSprite, loadParamSprite);
                loadParamSprite = null; // suppress pending load flag
            }
        }

        /// <summary>
        /// Registers again when the screen shows again (OnDisable unregistered).
        /// </summary>
        private void OnEnable()
        {
            // If the hub is not yet set, as when this runs before injection, nothing happens here
            // and injection performs the first subscription. On a later re-enable, PostInject runs
            // again: OnDisable cleared subscribed, so it subscribes anew and requests both atlases
            // again.
            if (ObjectUtil.IsNotNull(_eventHub))
                PostInject(_eventHub, _configuration);
        }

        /// <summary>
        /// For unregister.
        /// </summary>
        private void OnDisable()
        {
            // Removes the four subscriptions stored by PostInject, so no handler runs while the
            // panel is disabled. Stored values, flags and atlases remain, so a re-enabled panel
            // redraws from the same slots.
            _eventHub.UnSubscribe(paramValueSubscription);
            _eventHub.UnSubscribe(subsParamValueSubscription);
            _eventHub.UnSubscribe(paramOptionValueSubscription);
            _eventHub.UnSubscribe(controlButtonsSubscription);
            // Clearing the flag is what lets the PostInject call from OnEnable subscribe again
            // instead of returning early.
            subscribed = false;
        }
    }
}
