/*
 * Telemetry-driven counterpart of the data bus panel: the same alpha-based indicator images are
 * keyed by telemetry id, but state comes from polling float values each frame instead of bus
 * subscriptions. On initialization the subclass registers images through InitDict, then the
 * component waits for the telemetry service if needed and destroys its own GameObject when no
 * telemetry info exists. Once Initialized is true, Update compares engine and ignition readings to
 * cached values and calls OnEngineRunning or OnIgnitionKey only on a change. ParseDataToT turns
 * float readings into bool, int, float or Vector3, and needle members forward to a NeedleHandler
 * built on the telemetry service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using System.Collections;

namespace TellaDor.HUD
{
    public class GenericPanelHandlerPI : AbstractHComponent
    {
        [Inject]
        protected ITelemetryService _telemetryService;

        [Inject]
        protected ICoroutineService coroutineService;

        protected Dictionary<TelemetryId, List<Image>> sprites = new Dictionary<TelemetryId, List<Image>>();
        private bool _initialized;

        protected virtual bool IsEngineRunning { get; set; }
        protected virtual bool IsInitialAnimation { get; set; }
        /// <summary>
        /// -2 differs from -1, so the engine-off call from SetInitialValues takes the
        /// DisplayIndicators path rather than forcing everything hidden, and the first ignition
        /// reading other than -2 counts as a change.
        /// </summary>
        protected virtual int KeyState { get; set; } = -2;
        /// <summary>
        /// Setting true runs SetInitialValues and also enables the polling in Update; until then no
        /// engine or ignition state is read.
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
        private bool _updateSpriteStates;
        public override void ShowComponent(object screenData)
        {
        }
        /// <summary>
        /// Images are registered before the readiness check; if the service is not ready yet, the
        /// existence check waits for its ready event.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _needleHandler = new NeedleHandler(5f, _telemetryService, coroutineService);
            base.InitializeComponent(screen, descriptor);

            InitDict();

            if (_telemetryService.IsServiceReady)
            {
                CheckTelemetry();
            }
            else
            {
                _telemetryService.OnServiceReady += OnServiceReady;
            }

        }

        /// <summary>
        /// Unsubscribes before checking, so this handler runs once.
        /// </summary>
        private void OnServiceReady(IService service)
        {
            _telemetryService.OnServiceReady -= OnServiceReady;
            CheckTelemetry();
        }

        /// <summary>
        /// Without telemetry info, the component disables itself and destroys its GameObject.
        /// </summary>
        private void CheckTelemetry()
        {
            if (!_telemetryService.ExistsTelemetryInfo())
            {
               RemoveController();
            }
        }

        /// <summary>
        /// Disabling stops further Update calls; Unity carries out the Destroy after the current
        /// frame's update loop.
        /// </summary>
        private void RemoveController()
        {
            enabled = false;
            Destroy(gameObject);
        }

        protected virtual void SetInitialValues()
        {
            OnEngineRunning(false);
        }

        protected virtual void InitDict()
        {

        }

        /// <summary>
        /// Recreates the map if Close set it to null, groups images by id (the same image added
        /// twice appears twice), and enables the bulk update methods.
        /// </summary>
        protected void AddSprite(TelemetryId key, Image sprite)
        {
            if (sprites == null)
            {
                sprites = new Dictionary<TelemetryId, List<Image>>();
            }
            if (!sprites.ContainsKey(key))
            {
                sprites.Add(key, new List<Image>());
            }
            sprites[key].Add(sprite);
            _updateSpriteStates = true;
        }

        /// <summary>
        /// A readable id overwrites defaultValue with the converted reading; e.g. a reading of 0.0
        /// as bool gives false, and 3.7 as int gives 3.
        /// </summary>
        protected T GetValue<T>(TelemetryId id, T defaultValue)
        {
            if (_telemetryService.TryGetValue(id, out var value))
            {
                defaultValue = (T)ParseDataToT(value, typeof(T));
            }
            
            return defaultValue;
        }

        /// <summary>
        /// float passes through, int truncates toward zero (-1.9 gives -1), bool is true for any
        /// nonzero value, and Vector3 repeats the value in all three components. Any other type
        /// gives null, which the cast in GetValue accepts only when T is a reference type.
        /// </summary>
        private object ParseDataToT(float data, Type type)
        {
            if (type == typeof(float))
            {
                return data;
            }

            if (type == typeof(int))
            {
                return (int)data;
            }

            if (type == typeof(bool))
            {
                return !(data == 0);
            }

            if (type == typeof(Vector3))
            {
                return new Vector3(data, data, data);
            }

            return null;
        }

        /// <summary>
        /// Same gating as the bus version (engine running or key 0), but the value is read from
        /// telemetry at call time, and unreadable ids show as hidden. The id must have been added
        /// with AddSprite, or the lookup throws.
        /// </summary>
        protected virtual void ApplyOnPanel(TelemetryId id)
        {
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                foreach (var sprite in sprites[id])
                {
                    SetActive(sprite, GetValue(id, false));
                }
            }
            else
            {
                foreach (var sprite in sprites[id])
                {
                    SetActive(sprite, false);
                }
            }
        }

        /// <summary>
        /// Uses the supplied value instead of reading telemetry; any nonzero value means shown.
        /// </summary>
        protected virtual void ApplyOnPanel(TelemetryId id, float value)
        {
            bool isActive = (bool)ParseDataToT(value, typeof(bool));
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                foreach (var sprite in sprites[id])
                {
                    SetActive(sprite, isActive);
                }
            }
            else
            {
                foreach (var sprite in sprites[id])
                {
                    SetActive(sprite, false);
                }
            }
        }

        /// <summary>
        /// Inverse under the same gating: a reading of 0 shows the images, and an unreadable id
        /// also counts as false and so shows them.
        /// </summary>
        protected virtual void ApplyReverseOnPanel(TelemetryId id)
        {
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                bool active = !GetValue(id, false);
                foreach (var sprite in sprites[id])
                {
                    SetActive(sprite, active);
                }
            }
            else
            {
                foreach (var sprite in sprites[id])
                {
                    SetActive(sprite, false);
                }
            }
        }

        /// <summary>
        /// Inverse with the supplied value: 0 shows the images, any nonzero value hides them.
        /// </summary>
        protected virtual void ApplyReverseOnPanel(TelemetryId id, float value)
        {
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                bool active = !(bool)ParseDataToT(value, typeof(bool));
                foreach (var sprite in sprites[id])
                {
                    SetActive(sprite, active);
                }
            }
            else
            {
                foreach (var sprite in sprites[id])
                {
                    SetActive(sprite, false);
                }
            }
        }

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
        /// Engine is polled before ignition, so in a frame where both change, the engine handler
        /// runs with the old key state.
        /// </summary>
        protected virtual void Update()
        {
            if (!Initialized)
            {
                return;
            }
            CheckEngineRunning();
            CheckIgnitionKey();            
        }

        /// <summary>
        /// A nonzero reading means running; the handler fires only when that differs from
        /// IsEngineRunning.
        /// </summary>
        private void CheckEngineRunning()
        {
            if (_telemetryService.TryGetValue(TelemetryId.EngineRunning, out var value))
            {
                bool isEngineRunning = value == 0 ? false : true;

                if (IsEngineRunning != isEngineRunning)
                {
                    OnEngineRunning(isEngineRunning);
                }
            }
        }

        /// <summary>
        /// The float is truncated to int, so 0.9 reads as key 0; only a change from KeyState
        /// triggers OnIgnitionKey.
        /// </summary>
        private void CheckIgnitionKey()
        {
            if (_telemetryService.TryGetValue(TelemetryId.IgnitionKey, out var value))
            {
                int keyState = (int)value;

                if (KeyState != keyState)
                {
                    OnIgnitionKey(keyState);
                }
            }
        }

        /// <summary>
        /// With key -1 and engine off, everything is forced hidden; otherwise each image is set
        /// from its telemetry value, with unreadable ones hidden.
        /// </summary>
        protected virtual void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;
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
        /// Key 0 with engine off starts the two-second animation. Key -1 hides everything but stops
        /// no coroutine, so an animation already in progress still ends by restoring telemetry
        /// values.
        /// </summary>
        protected virtual void OnIgnitionKey(int keyState)
        {
            KeyState = keyState;
            if (KeyState == 0 && !IsEngineRunning)
            {
                coroutineService.StartCoroutine(this, InitialAnimation(2));
            }
            else if (KeyState == -1)
            {
                ForceDisplayIndicators(false);
            }
        }

        /// <summary>
        /// No engine or key gating here; state is only the fallback for unreadable ids.
        /// </summary>
        protected virtual void DisplayIndicators(bool state)
        {
            if (!_updateSpriteStates)
            {
                return;
            }

            foreach (KeyValuePair<TelemetryId, List<Image>> sprite in sprites)
            {
                foreach (Image image in sprite.Value)
                {
                    SetActive(image, GetValue(sprite.Key, state));
                }
            }
        }

        protected virtual void ForceDisplayIndicators(bool state)
        {
            if (!_updateSpriteStates)
            {
                return;
            }

            foreach (KeyValuePair<TelemetryId, List<Image>> sprite in sprites)
            {
                foreach (Image image in sprite.Value)
                {
                    SetActive(image, state);
                }
            }
        }

        /// <summary>
        /// Forces all indicators on, waits the given seconds, then restores them from telemetry;
        /// IsInitialAnimation marks the wait.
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
        /// True if any of the five light ids reads exactly 1.
        /// </summary>
        protected bool IsAnyLightOn()
        {
            return TryRead(TelemetryId.PositionLights) || TryRead(TelemetryId.DipLights) ||
                   TryRead(TelemetryId.HighBeam) || TryRead(TelemetryId.FrontFogLights) ||
                   TryRead(TelemetryId.RearFogLights);
        }

        /// <summary>
        /// Only a reading equal to 1 counts as on, so 2 or 0.5 give false here, while
        /// GetValue&lt;bool&gt; would treat them as true.
        /// </summary>
        protected bool TryRead(TelemetryId id)
        {
            return _telemetryService.TryGetValue(id, out var value) && value == 1;
        }

        /// <summary>
        /// Stops coroutines and closes the needle handler; if any image was added, it empties each
        /// list and sets the map to null, which AddSprite would recreate.
        /// </summary>
        protected virtual void Close()
        {
            coroutineService.StopAllCoroutines(this);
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

        private void OnDestroy()
        {
            Close();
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
        /// This and the needle members below forward to the NeedleHandler created in
        /// InitializeComponent.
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

        protected float NeedleValueFor(TelemetryId id)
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
