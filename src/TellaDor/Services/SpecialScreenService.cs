/*
 * Keeps a serialized table from SpecialScreenID to SpecialScreen and shows or hides those screens
 * by id. InitializeInScene points the screen camera at the display given by the product's
 * SpecialScreenConfigurableSetting and hides every screen. ShowScreen places the screen's
 * RectTransform through its anchors, activates it and passes it the optional parameters. An
 * unknown id logs an error and does nothing.
 */
using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.HUD;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Shows the special screens (screens outside the HUD, such as the results screen) on the display of the
    /// product's SpecialScreenConfigurableSetting: each one in the rectangle it is given (a fraction of the
    /// display), with the data it is given.
    /// </summary>
    public class SpecialScreenService : MonoBehaviour, ISpecialScreenService
    {
        [Serializable]
        public class ScreenEntry
        {
            public SpecialScreenID id;
            public SpecialScreen screen;
        }

        [SerializeField] private List<ScreenEntry> screens = new List<ScreenEntry>();
        [SerializeField] private Camera screenCamera;

        [Inject] private IConfiguration configuration;

        private readonly string logTag = typeof(SpecialScreenService).Name;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            SpecialScreenConfigurableSetting setting = configuration.GetSetting<SpecialScreenConfigurableSetting>();
            if (ObjectUtil.IsNotNull(screenCamera) && ObjectUtil.IsNotNull(setting))
            {
                // Without the camera or the setting, the camera keeps its own target display.
                screenCamera.targetDisplay = setting.targetDisplay;
            }
            // Every screen starts hidden until ShowScreen is called for its id.
            foreach (ScreenEntry entry in screens)
            {
                entry.screen.gameObject.SetActive(false);
            }

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            foreach (ScreenEntry entry in screens)
            {
                entry.screen.gameObject.SetActive(false);
            }
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        public void ShowScreen(SpecialScreenID id, float xPos, float yPos, float width, float height, params object[] optionals)
        {
            SpecialScreen screen = Find(id);
            if (ObjectUtil.IsNull(screen))
            {
                return;
            }

            RectTransform rect = screen.transform as RectTransform;
            // A screen whose transform is not a RectTransform keeps its layout and is still shown.
            if (ObjectUtil.IsNotNull(rect))
            {
                // Position and size are fractions of the parent. With xPos 0.25, yPos 0, width 0.5
                // and height 1, the anchors run from (0.25, 0) to (0.75, 1), the middle half
                // across.
                rect.anchorMin = new Vector2(xPos, yPos);
                rect.anchorMax = new Vector2(xPos + width, yPos + height);
            }
            // Activated before SetParams, so the screen is active when it receives its data.
            screen.gameObject.SetActive(true);
            screen.SetParams(optionals);
        }

        public void HideScreen(SpecialScreenID id)
        {
            SpecialScreen screen = Find(id);
            if (ObjectUtil.IsNotNull(screen))
            {
                screen.gameObject.SetActive(false);
            }
        }

        private SpecialScreen Find(SpecialScreenID id)
        {
            // The first entry with the id is used, so later duplicates in the list are never
            // reached.
            ScreenEntry entry = screens.Find(item => item.id == id);
            if (ObjectUtil.IsNull(entry))
            {
                Debug.LogError(logTag + " Special screen [" + id + "] not found");
                return null;
            }
            return entry.screen;
        }
    }
}
