using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Base of the filters of the input: a decorator of another input service (the one bound for it with
    /// WhenInjectedInto, down to RewiredInputSystem) that passes everything through to it. Each filter changes
    /// what it filters; its state is brought up to date once a frame (on Tick, or on the first read of the frame).
    /// Subscriptions go to the decorated service: their callbacks read the filtered values through this one.
    /// </summary>
    public abstract class InputFilter : IInputService, ITickable, IDisposable
    {
        /// <summary>
        /// The decorated input service
        /// </summary>
        [Inject]
        protected IInputService input;

        /// <summary>
        /// -1 never equals Time.frameCount, so the first UpdateFrame once the decorated service is
        /// ready always runs UpdateState.
        /// </summary>
        private int updatedFrame = -1;

        #region IService Implementation

        public event ServiceReady OnServiceReady;

        public event ServiceInitializationFailed OnServiceFailed;

        public string ServiceName
        {
            get
            {
                // Reads the injected service, so the name is only available after injection.
                return GetType().Name + " on " + input.ServiceName;
            }
        }

        public bool IsServiceReady
        {
            get
            {
                return input.IsServiceReady;
            }
        }

        /// <summary>
        /// Initializes the decorated service, and is ready when it is
        /// </summary>
        public void GlobalInitialization()
        {
            // Both handlers are attached before the decorated service is initialized, so a service
            // that is ready or fails within GlobalInitialization is still forwarded.
            input.OnServiceReady += OnInputReady;
            input.OnServiceFailed += OnInputFailed;
            input.GlobalInitialization();
        }

        private void OnInputReady(IService service)
        {
            // Only the first outcome is forwarded: both handlers come off, so a later event of the
            // decorated service does not reach this filter's subscribers. Subscribers receive this
            // filter as the service, not the decorated one.
            input.OnServiceReady -= OnInputReady;
            input.OnServiceFailed -= OnInputFailed;
            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }

        private void OnInputFailed(IService service, int groupCode, int errorCode, string reason)
        {
            input.OnServiceReady -= OnInputReady;
            input.OnServiceFailed -= OnInputFailed;
            if (OnServiceFailed != null)
            {
                OnServiceFailed(this, groupCode, errorCode, reason);
            }
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// The decorated service is initialized by its own binding
        /// </summary>
        public virtual void Initialize()
        {
        }

        public void Tick()
        {
            UpdateFrame();
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Brings the filter's state up to date, once a frame, when the decorated service can be read
        /// </summary>
        protected void UpdateFrame()
        {
            // Tick and a derived read in the same frame run UpdateState only once. While the
            // decorated service is not ready, no frame is marked, so the first ready frame
            // updates.
            if (updatedFrame == Time.frameCount || !input.IsServiceReady)
            {
                return;
            }
            updatedFrame = Time.frameCount;
            UpdateState();
        }

        /// <summary>
        /// Updates the filter's state from the decorated service
        /// </summary>
        protected virtual void UpdateState()
        {
        }

        #endregion

        #region IInputService Implementation

        /// <summary>
        /// Only GetButton, GetButtonUp, GetButtonDown and GetAxis are virtual. Derived filters can
        /// change only those; the action lists, any-button and the timed presses always come
        /// straight from the decorated service.
        /// </summary>
        public int[] GetActionAxis()
        {
            return input.GetActionAxis();
        }

        public int[] GetActionButtons()
        {
            return input.GetActionButtons();
        }

        public bool GetAnyButton()
        {
            return input.GetAnyButton();
        }

        public virtual bool GetButton(int actionButton)
        {
            return input.GetButton(actionButton);
        }

        public virtual bool GetButtonUp(int actionButton)
        {
            return input.GetButtonUp(actionButton);
        }

        public virtual bool GetButtonDown(int actionButton)
        {
            return input.GetButtonDown(actionButton);
        }

        public float GetButtonTimePressed(int actionButton)
        {
            return input.GetButtonTimePressed(actionButton);
        }

        public bool GetButtonTimedPressUp(int actionId, float time, float maxTime)
        {
            return input.GetButtonTimedPressUp(actionId, time, maxTime);
        }

        public bool GetButtonTimedPressDown(int actionId, float pressedTime)
        {
            return input.GetButtonTimedPressDown(actionId, pressedTime);
        }

        public bool GetButtonTimedPress(int actionId, float pressedTime)
        {
            return input.GetButtonTimedPress(actionId, pressedTime);
        }

        public virtual float GetAxis(int actionAxis)
        {
            return input.GetAxis(actionAxis);
        }

        /// <summary>
        /// The caller's callback is registered on the decorated service itself, so its events carry
        /// unfiltered data.
        /// </summary>
        public void SubscribeAxis(Action<InputEventData> callback, int action)
        {
            input.SubscribeAxis(callback, action);
        }

        public void SubscribeButtonPressed(Action<InputEventData> callback, int action)
        {
            input.SubscribeButtonPressed(callback, action);
        }

        public void SubscribeButtonReleased(Action<InputEventData> callback, int action)
        {
            input.SubscribeButtonReleased(callback, action);
        }

        public void UnsubscribeAxis(Action<InputEventData> callback, int action)
        {
            input.UnsubscribeAxis(callback, action);
        }

        public void UnsubscribeButtonPressed(Action<InputEventData> callback, int action)
        {
            input.UnsubscribeButtonPressed(callback, action);
        }

        public void UnsubscribeButtonReleased(Action<InputEventData> callback, int action)
        {
            input.UnsubscribeButtonReleased(callback, action);
        }

        public int GetActionId(string actionName)
        {
            return input.GetActionId(actionName);
        }

        #endregion
    }
}
