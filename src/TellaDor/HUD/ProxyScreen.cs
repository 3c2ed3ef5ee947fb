/*
 * Presents several screen prefabs as one screen. Each prefab name gets one AbstractHScreen,
 * created on demand through the GUI service and cached in m_screens under that name. Show, hide,
 * stacking, component and registration calls go to every screen in prefab-name order, creating
 * missing ones along the way. Queries that need a single answer, such as selected objects and
 * background settings, come from defaultScreen. Message calls go only to screens that also
 * implement ICanShowMessages, which are kept in a separate list filled as each screen is created.
 */
using TellaDor.Services;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Core.CullingSystem;

namespace TellaDor.HUD {
    public class ProxyScreen : IHScreen, IScreenHasSelectableObject, IStackable, ICanShowMessages
    {
        /// <summary>
        /// Screens from m_screens that can show messages. It is passed through
        /// Utilities.RemoveAllNulls before each ShowMessage.
        /// </summary>
        private readonly List<ICanShowMessages> canShowMessageScreens;
        public bool DebugMode { get; set; }
        public bool IsVRScreen { get; }
        public bool StaticScreen { get; set; }
        private IGUIService _guiManager;
        private string[] _prefabsNames;
        /// <summary>
        /// Keyed by prefab name. A name missing here has not yet produced a usable screen.
        /// </summary>
        public Dictionary<string, AbstractHScreen> m_screens;

        /// <summary>
        /// Cannot be set; the selection objects are only read, from the default screen.
        /// </summary>
        public UnityEngine.GameObject firstSelectableObject { get => defaultScreen.firstSelectableObject; set => throw new System.NotSupportedException(); }

        public UnityEngine.GameObject lastSelectedObject { get => defaultScreen.lastSelectedObject; set => throw new System.NotSupportedException(); }

        public UnityEngine.GameObject defaultSelectedObjectInScreen
        {
            get
            {
                return defaultScreen.defaultSelectedObjectInScreen;
            }
        }

        public AbstractHScreen defaultScreen
        {
            get
            {
                // First entry of m_screens.Values. Indexing throws if no screen has been created
                // yet.
                return screens[0];
            }
        }
        public AbstractHScreen[] screens { get { return m_screens.Values.ToArray(); } }

        public ProxyScreen(IGUIService guiManager, string[] prefabsNames)
        {
            _guiManager = guiManager;
            _prefabsNames = prefabsNames;

            // Capacity is the prefab count, one screen per name.
            m_screens = new Dictionary<string, AbstractHScreen>(prefabsNames.Length);
            canShowMessageScreens = new List<ICanShowMessages>(prefabsNames.Length);
        }        

        public virtual void InitializeScreen()
        {
            // Creates only the screens not yet cached, so a second call adds no duplicates.
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                if (!m_screens.ContainsKey(_prefabsNames[i]))
                {
                    CreateScreen(_prefabsNames[i]);
                }
            }
        }

        /// <summary>
        /// Every screen receives the same screenData. Afterwards EventSystem focus moves to the
        /// default screen's default object, if it has one.
        /// </summary>
        public void ShowScreen(object screenData)
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                AbstractHScreen hScreen = GetOrCreateScreen(i);

                if (hScreen != null)
                {
                    hScreen.ShowScreen(screenData);
                }
            }

            if (defaultSelectedObjectInScreen != null)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(defaultSelectedObjectInScreen);
            }
        }

        AbstractHScreen GetOrCreateScreen(int i)
        {
            AbstractHScreen hScreen;
            string hs = _prefabsNames[i];
            // A screen that failed to create is not cached, so each later call asks the GUI
            // service again and may get null. Callers skip null screens.
            if (!m_screens.ContainsKey(hs))
            {
                hScreen = CreateScreen(hs);
            }
            else
            {
                hScreen = m_screens[hs];
            }
            return hScreen;
        }

        public void HideScreen()
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                AbstractHScreen hScreen = GetOrCreateScreen(i);

                if (hScreen != null)
                {
                    hScreen.HideScreen();
                }
            }
        }

        public void GoBack()
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                AbstractHScreen hScreen = GetOrCreateScreen(i);
                if (hScreen != null)
                {
                    hScreen.GoBack();
                }
            }
        }

        public void GoFront()
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                AbstractHScreen hScreen = GetOrCreateScreen(i);
                if (hScreen != null)
                {
                    hScreen.GoFront();
                }
            }
        }

        public void ShowComponent(string id)
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                AbstractHScreen hScreen = GetOrCreateScreen(i);
                if (hScreen != null)
                {
                    hScreen.ShowComponent(id);
                }
            }
        }

        public void HideComponent(string id)
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                AbstractHScreen hScreen = GetOrCreateScreen(i);
                if (hScreen != null)
                {
                    hScreen.HideComponent(id);
                }
            }
        }

        public bool MustShowMonitorBackground()
        {
            // Background decisions use the default screen alone.
            return defaultScreen.MustShowMonitorBackground();
        }

        public string GetMaterialBackgroundName()
        {
            return defaultScreen.GetMaterialBackgroundName();
        }

        public void RegisterComponent(IHComponent component)
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                AbstractHScreen hScreen = GetOrCreateScreen(i);
                if (hScreen != null)
                {
                    hScreen.RegisterComponent(component);
                }
            }
        }

        [System.Obsolete("Usar ShowMessage(IHUDMessage)")]
        public void ShowMessage()
        {
            Utilities.RemoveAllNulls(canShowMessageScreens);

            foreach (var screen in canShowMessageScreens)
                screen.ShowMessage();
        }

        [System.Obsolete("Usar ShowMessage(IHUDMessage)")]
        public void ShowMessage(string message)
        {
            Utilities.RemoveAllNulls(canShowMessageScreens);

            for (int i = 0; i < canShowMessageScreens.Count; i++)
            {
                canShowMessageScreens[i].ShowMessage(message);
            }
        }

        /// <summary>
        /// Each message-capable screen shows the same message object.
        /// </summary>
        public void ShowMessage(IHUDMessage message)
        {
            Utilities.RemoveAllNulls(canShowMessageScreens);

            for (int i = 0; i < canShowMessageScreens.Count; i++)
            {
                canShowMessageScreens[i].ShowMessage(message);
            }
        }

        public void HideMessage()
        {
            for (int i = 0; i < canShowMessageScreens.Count; i++)
            {
                canShowMessageScreens[i].HideMessage();
            }
        }

        public void HideMessage(IHUDMessage message)
        {
            for (int i = 0; i < canShowMessageScreens.Count; i++)
            {
                canShowMessageScreens[i].HideMessage(message);
            }
        }

        private AbstractHScreen CreateScreen(string prefabName)
        {
            AbstractHScreen screen = null;
            var screenGameObject = _guiManager.CreateScreen(prefabName);
            // A screen is used only if the GUI service returned an object that is active itself;
            // otherwise null is returned and nothing is cached. The component is initialized
            // before caching, and it joins the message list only if it implements
            // ICanShowMessages.
            if (screenGameObject != null && screenGameObject.activeSelf)
            {
                screen = screenGameObject.GetComponent<AbstractHScreen>();

                screen.InitializeScreen();

                m_screens.Add(prefabName, screen);

                var s = screen as ICanShowMessages;
                if (s != null)
                    canShowMessageScreens.Add(s);
            }
            return screen;
        }

        public int GetMonitorIndexForThisScreen()
        {
            // The proxy has no monitor of its own; Positionate places each contained screen by
            // that screen's own index.
            return -1;
        }

        /// <summary>
        /// Non-VR screens are placed on the monitor list by their own monitor index; VR screens are
        /// parented under their root pivot instead.
        /// </summary>
        public void Positionate(List<HUDMonitor> monitors)
        {
            foreach (var m_screen in m_screens.Values)
            {
                if (m_screen != null)
                {
                    if (!m_screen.IsVRScreen)
                        AbstractStateMachineGUIService.PositionateInMonitor(m_screen.transform, m_screen.GetMonitorIndexForThisScreen(), monitors);
                    else
                    {
                        SetVRPivot(m_screen.GetRootPivot().gameObject, m_screen.gameObject);
                    }
                }
            }
        }

        void SetVRPivot(GameObject vrPivot, GameObject instance)
        {
            // Assigning transform.parent keeps the world pose, so the local values are saved first
            // and restored afterwards. The screen then keeps the same offset from the pivot that
            // it had from its old parent. Example: a local position of (0, 1, 2) stays (0, 1, 2)
            // under the pivot.
            Vector3 originalLocalPosition = instance.transform.localPosition;
            Quaternion originalLocalRotation = instance.transform.localRotation;
            Vector3 originalLocalScale = instance.transform.localScale;

            instance.transform.parent = vrPivot.transform;

            instance.transform.localPosition = originalLocalPosition;
            instance.transform.localRotation = originalLocalRotation;
            instance.transform.localScale = originalLocalScale;
        }
    }
}
