/*
 * Stands in for a popup panel that is built only when needed. Reading popupPanel creates the
 * prefab through the GUI service, and Show forwards to it. Close closes and destroys the instance
 * and drops the reference, so the next access builds a new one. GoBack and GoFront read the field
 * directly, so they do nothing instead of creating a popup when none exists.
 */
using System;

namespace TellaDor.HUD
{
    public class ProxyPopup : IPopupPanel, IStackable
    {
        public TellaDor.Services.IGUIService guiManager { get; set; }
        public IPopupPanel popupPanel { get { if (m_popupPanel == null) { CreatePopup(prefabName); } return m_popupPanel; } private set => m_popupPanel = value; }

        private IPopupPanel m_popupPanel;
        private string prefabName;

        public ProxyPopup(TellaDor.Services.IGUIService guiManager, string prefabName)
        {
            this.guiManager = guiManager;
            this.prefabName = prefabName;
        }

        public void Show(IPopupData data)
        {            
            if (popupPanel == null)
            {
                popupPanel = CreatePopup(prefabName);
            }

            popupPanel.Show(data);                  
        }

        public void Show(IPopupData data, Func<string, bool> callback)
        {
            if (popupPanel == null)
            {
                popupPanel = CreatePopup(prefabName);
            }

            popupPanel.Show(data, callback);            
        }

        public void Close()
        {                       
            popupPanel?.Close();
            // HUDTools destroys immediately in the editor and deferred in a player build.
            HUDTools.DestroyImmediate((popupPanel as UnityEngine.MonoBehaviour).gameObject);
            popupPanel = null;
        }

        public void GoBack()
        {
            m_popupPanel?.GoBack();
        }

        public void GoFront()
        {
            m_popupPanel?.GoFront();
        }

        public UnityEngine.GameObject firtSelectedObject
        {
            get
            {
                return popupPanel.firtSelectedObject;
            }
        }

        protected IPopupPanel CreatePopup(string prefabName)
        {
            // The prefab must carry a component implementing IPopupPanel. That component receives
            // this proxy's GUI service and is stored before being returned.
            IPopupPanel popup = (IPopupPanel)guiManager.CreatePrefab(prefabName).GetComponent(typeof(IPopupPanel));
            popup.guiManager = guiManager;             
            popupPanel = popup;
            return popup;
        }
    }
}
