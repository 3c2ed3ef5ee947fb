/*
 * Drives a HUD panel of on/off indicator images from data bus values, gated by the ignition key
 * and the engine state. InitializeComponent builds the needle helper, lets the subclass register
 * images per bus key through InitDict and AddSprite, then subscribes to ignition and engine
 * changes; subclasses add their own subscriptions that route values to ApplyOnPanel or
 * ApplyReverseOnPanel. Images are shown and hidden only through their alpha. Turning the key to 0
 * with the engine off forces every indicator on for two seconds before restoring bus values, and
 * key -1 hides them all. Needle members pass straight through to a NeedleHandler, and Close undoes
 * the subscriptions and clears the image map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using IEnumerator = System.Collections.IEnumerator;

namespace TellaDor.HUD
{
    public class GenericPanelHandler : AbstractHComponent
    {
        [Inject]
        protected IDataBusService databus;

        [Inject]
        protected IVehicleDatabaseService vehicledb;
        
        [Inject]
        protected VehicleDynamics.IVehicleService vehicleService;

        [Inject]
        protected ICoroutineService coroutineService;

        /// <summary>
        /// Each bus key maps to every image that mirrors it, so one key can drive several images.
        /// </summary>
        protected Dictionary<DataBusKey, List<Image>> sprites = new Dictionary<DataBusKey, List<Image>>();
        private bool _initialized;

        protected virtual bool IsEngineRunning { get; set; }
        protected virtual bool IsInitialAnimation { get; set; }
        /// <summary>
        /// Starting at -1 means an engine-off event before any ignition value arrives forces every
        /// indicator hidden.
        /// </summary>
        protected virtual int KeyState { get; set; } = -1;
        /// <summary>
        /// Setting this to true runs SetInitialValues, so a subclass must set it only after the
        /// fields its state handlers use exist; setting false only stores the flag.
        /// </summary>
        protected bool Initialized
        {
            get => _initialized;
            set
            {
                _initialized = value;
                if (value)
                {
                    SetInitialValues();
                }
            }
        }

        private NeedleHandler _needleHandler;
        /// <summary>
        /// Set by the first AddSprite; while false, DisplayIndicators, ForceDisplayIndicators and
        /// the clearing part of Close return without doing anything.
        /// </summary>
        private bool _updateSpriteStates;
        public override void ShowComponent(object screenData)
        {
        }
        /// <summary>
        /// The needle helper is created before base initialization, and InitDict runs before
        /// SubscribeToBus so that keys are already in the map before any callback that indexes it.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _needleHandler = new NeedleHandler(5f, databus, coroutineService);
            base.InitializeComponent(screen, descriptor);
            InitDict();
            SubscribeToBus();
        }

        /// <summary>
        /// Empty hook; subclasses call AddSprite here for every key they later pass to ApplyOnPanel
        /// or ApplyReverseOnPanel.
        /// </summary>
        protected virtual void InitDict()
        {}

        /// <summary>
        /// Recreates the map if Close set it to null and adds a list on a key's first use; adding
        /// the same image twice puts it in the list twice.
        /// </summary>
        protected void AddSprite(DataBusKey key, Image sprite)
        {
            if (sprites == null)
            {
                sprites = new Dictionary<DataBusKey, List<Image>>();
            }
            if (!sprites.ContainsKey(key))
            {
                sprites.Add(key, new List<Image>());
            }
            sprites[key].Add(sprite);
            _updateSpriteStates = true;
        }

        protected virtual void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, OnIgnitionKey);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineRunning);
        }

        protected virtual void UnsubscribeToBus()
        {
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, OnIgnitionKey);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineRunning);
        }

        protected virtual void SetInitialValues()
        {
            OnEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
        }

        /// <summary>
        /// Unboxes the stored value to T, which needs the boxed type to match T exactly (a boxed
        /// float read as int throws InvalidCastException); a key the bus cannot read yields
        /// defaultValue.
        /// </summary>
        protected T GetValue<T>(DataBusKey id, T defaultValue)
        {
            return databus.TryRead(id, out var value) ? (T)value.Value : defaultValue;
        }

        /// <summary>
        /// The condition reduces to "engine running or key at 0"; otherwise every image of the key
        /// is hidden whatever the value. E.g. engine off and key -1: a true value still hides. The
        /// value must be a boxed bool, and the key must have been added with AddSprite, or the
        /// dictionary lookup throws KeyNotFoundException.
        /// </summary>
        protected virtual void ApplyOnPanel(DataBusObject dataBusObject)
        {
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                foreach (var sprite in sprites[dataBusObject.Id])
                {
                    SetActive(sprite, (bool)dataBusObject.Value);
                }
            }
            else
            {
                foreach (var sprite in sprites[dataBusObject.Id])
                {
                    SetActive(sprite, false);
                }
            }
        }

        /// <summary>
        /// Same gating as ApplyOnPanel, but the images are shown when the value is false and hidden
        /// when it is true.
        /// </summary>
        protected virtual void ApplyReverseOnPanel(DataBusObject obj)
        {
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                bool active = !(bool)obj.Value;
                foreach (var sprite in sprites[obj.Id])
                {
                    SetActive(sprite, active);
                }
            }
            else
            {
                foreach (var sprite in sprites[obj.Id])
                {
                    SetActive(sprite, false);
                }
            }
        }

        /// <summary>
        /// Only alpha changes, to 0 or 1; RGB and the GameObject's active state stay as they are.
        /// Image arguments bind here, and other Graphic types such as Text use the overload below.
        /// </summary>
        public void SetActive(Image sprite, bool set)
        {
            var color = sprite.color;
            color.a = set ? 1 : 0;
            sprite.color = color;
        }

        public void SetActive(Graphic graphic, bool set)
        {
            var color = graphic.color;
            color.a = set ? 1 : 0;
            graphic.color = color;
        }

        /// <summary>
        /// With key -1 and engine off, all images are forced hidden; in every other case each image
        /// is set from its key's current bus value, defaulting to hidden.
        /// </summary>
        protected virtual void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool)dataBusObject.Value;
            if (KeyState == -1 && !IsEngineRunning)
            {
                ForceDisplayIndicators(false);
            }
            else
            {
                DisplayIndicators(false);
            }
        }

        /// <summary>
        /// Key 0 with engine off starts the two-second animation. Key -1 first stops this
        /// component's coroutines, so an animation in progress cannot re-show indicators when it
        /// ends, and then hides all. Other values only store the key.
        /// </summary>
        protected virtual void OnIgnitionKey(DataBusObject dataBusObject)
        {
            KeyState = (int)dataBusObject.Value;
            if (KeyState == 0 && !IsEngineRunning)
            {
                coroutineService.StartCoroutine(this, InitialAnimation(2));
            }
            else if (KeyState == -1)
            {
                coroutineService.StopAllCoroutines(this);
                ForceDisplayIndicators(false);
            }
        }

        /// <summary>
        /// Unlike ApplyOnPanel, this sets images straight from bus values with no key or engine
        /// gating; state is only the fallback for unreadable keys.
        /// </summary>
        protected virtual void DisplayIndicators(bool state)
        {
            if (!_updateSpriteStates)
            {
                return;
            }
            
            foreach (KeyValuePair<DataBusKey, List<Image>> sprite in sprites)
            {
                foreach (Image image in sprite.Value)
                {
                    SetActive(image, GetValue(sprite.Key, state));
                }
            }
        }

        /// <summary>
        /// Sets every registered image to the same state regardless of bus values.
        /// </summary>
        protected virtual void ForceDisplayIndicators(bool state)
        {
            if (!_updateSpriteStates)
            {
                return;
            }
            foreach (KeyValuePair<DataBusKey, List<Image>> sprite in sprites)
            {
                foreach (Image image in sprite.Value)
                {
                    SetActive(image, state);
                }
            }
        }

        /// <summary>
        /// Shows every indicator, waits the given seconds through the coroutine service, then
        /// restores them from bus values; IsInitialAnimation is true only during the wait.
        /// </summary>
        private IEnumerator<float> InitialAnimation(float seconds)
        {
            IsInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            IsInitialAnimation = false;
            DisplayIndicators(false);
        }

        /// <summary>
        /// True if any of the five light keys reads true; keys the bus cannot read count as off.
        /// </summary>
        protected bool IsAnyLightOn()
        {
            return TryRead(DataBusKey.PositionLights) || TryRead(DataBusKey.BeamLights) ||
                   TryRead(DataBusKey.FullBeamLights) || TryRead(DataBusKey.FrontFogLights) ||
                   TryRead(DataBusKey.RearFogLights);
        }

        /// <summary>
        /// An absent key gives false; a present value must be a boxed bool, or the cast throws.
        /// </summary>
        protected bool TryRead(DataBusKey id)
        {
            return databus.TryRead(id, out var obj) && (bool)obj.Value;
        }

        /// <summary>
        /// Coroutines are stopped before unsubscribing. If no image was ever added, the map is left
        /// as it is; otherwise every list is emptied and the map set to null, which a later
        /// AddSprite would recreate.
        /// </summary>
        protected virtual void Close()
        {
            coroutineService.StopAllCoroutines(this);
            UnsubscribeToBus();
            _needleHandler.Close();
            if (!_updateSpriteStates)
            {
                return;
            }

            foreach (var image in sprites.Keys.ToList())
            {
                sprites[image].Clear();
                sprites[image] = null;
            }
            
            sprites.Clear();
            sprites = null;
        }
        
        /// <summary>
        /// Unity's destroy message; runs Close.
        /// </summary>
        private void OnDestroy()
        {
            Close();
        }
        
        /// <summary>
        /// Splits the range into one equal step per component and lights component i when value
        /// &gt;= min + i*step. E.g. min 0, max 100 and 5 components give step 20 and thresholds 0,
        /// 20, 40, 60, 80, so value 50 lights components 0 to 2. Component 0 lights whenever the
        /// value reaches min. The value must be a boxed float.
        /// </summary>
        protected virtual void DrawBar(DataBusObject dataBusObject, AbstractHComponentDescriptor.Bar bar)
        {
            var value = (float)dataBusObject.Value;
            var minValue = bar.MinValue;
            var maxValue = bar.MaxValue;
            for (var i = 0; i < bar.BarComponents.Length; i++)
            {
                SetActive(bar.BarComponents[i], value >= (maxValue - minValue)/(bar.BarComponents.Length) * i + minValue);
            }
        }

        protected void SetImagesActive(Image[] images, bool state)
        {
            foreach (var image in images)
            {
                SetActive(image, state);
            }
        }
        
        protected void SetTextsActive(Text[] text, bool state)
        {
            foreach (var textElement in text)
            {
                SetActive(textElement, state);
            }
        }
        
        /// <summary>
        /// This and the needle members below forward to the NeedleHandler built in
        /// InitializeComponent; called before that, they dereference null.
        /// </summary>
        protected float NeedleVelocity
        {
            get => _needleHandler.NeedleVelocity;
            set => _needleHandler.NeedleVelocity = value;
        }
        
        protected virtual void RegisterNeedle(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            _needleHandler.RegisterNeedle(needle, needleValue);
        }
        
        protected virtual void RegisterNeedleInBounds(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            _needleHandler.RegisterNeedleInBounds(needle, needleValue);
        }

        protected float NeedleValueFor(DataBusKey id)
        {
            return _needleHandler.NeedleValueFor(id);
        }
        
        protected void SetRotation(Transform pivot, float rotation)
        {
            _needleHandler.SetRotation(pivot, rotation);
        }
        
        protected float CalculateRotation(AbstractHComponentDescriptor.Needle needle, float value)
        {
           return _needleHandler.CalculateRotation(needle, value);
        }

        protected float CalculateNeedleValue(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            return _needleHandler.CalculateNeedleValue(needle, value);
        }

        protected float KeepAngleInBounds(float currentValue)
        {
            return _needleHandler.KeepAngleInBounds(currentValue);
        }

        protected IEnumerator SmoothRotation(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            return _needleHandler.SmoothRotation(needle, needleValue);
        }
    }
}
