using System;
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.U2D;
using System.Collections.Generic;
using TellaDor.ZMS;


namespace TellaDor.Services {
	/// <summary>
	/// Global GUI entry point. It is also IDisposable, so whoever owns the instance is responsible
	/// for disposing it.
	/// </summary>
	public interface IGUIService: IGlobalService, IDisposable {
		IEventHUB EventHUB { get;}

		void EnableMonitors (bool enable);

		List<HUDMonitor> GetMonitors { get;}

		IHScreen CurrentScreen{ get; }

		void ShowMessage (IHUDMessage message);

		void ShowMessage (string message);

		void ShowMessage();

		void HideMessage();

		void HideMessage( IHUDMessage message);

		IPopupPanel ShowPopup(IPopupData data);

		IPopupPanel ShowPopup(IPopupData data, string prefabKey);

		/// <summary>
		/// Overloads without prefabKey or POPUP_CLOSE_MODE leave those choices to the
		/// implementation's defaults.
		/// </summary>
		IPopupPanel ShowPopup(IPopupData data, Func<string, bool> signalCallback);
        
        /// <summary>
        /// It creates a popup with its associated component.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="prefabKey"></param>
        /// <param name="signalCallback"></param>
        /// <returns></returns>
        IPopupPanel ShowPopup(IPopupData data, string prefabKey, Func<string,bool> signalCallback);


        /// <summary>
        /// Shows the popup.
        /// </summary>
        /// <returns>The popup.</returns>
        /// <param name="data">Data.</param>
        /// <param name="closeStackedPopups">If PortraitLight_Screenmanager check if the popup override check if the popup override the actual stack.</param>
        IPopupPanel ShowPopup(IPopupData data, POPUP_CLOSE_MODE closeStackedPopups);

        IPopupPanel ShowPopup(IPopupData data, string prefabKey, POPUP_CLOSE_MODE closeStackedPopups);

        IPopupPanel ShowPopup(IPopupData data, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups);

        /// <summary>
        /// It creates a popup with its associated component.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="prefabKey"></param>
        /// <param name="signalCallback"></param>
        /// <param name="closeStackedPopups"></param>
        /// <returns></returns>
        IPopupPanel ShowPopup(IPopupData data, string prefabKey, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups);

        IPopupPanel ShowConfigurationNoAvailablePopup();

        void CloseAllPopups ();
		void CloseLastPopup();
		/// <summary>
		/// Screens are selected by a trigger string, not by a screen name. screenData is an untyped
		/// object, so the receiving screen has to cast it.
		/// </summary>
		void ChangeScreen(string trigger);
		void ChangeScreen(string trigger, object screenData);
        void ChangeScreen(string trigger, object screenData, Func<string, bool> signalCallback);
        void EvaluatePopupSignal(string trigger);
		void Initialize(Action<bool, int, int,  string> callback);
		void HideAllScreens ();
		GameObject GetUIRoot();
		SpriteAtlas GetSpriteAtlas(string keyName, Action<UnityEngine.Object> onAtlasReady);
		void NotifyEventMessage (IGUIServiceMessage guiMessage);
		IAnimDefinition GetAnimationDefinition(string name);
        HWidget CreateHUDElement(string type, GameObject parent);
        /// <summary>
        /// Links a scene-scoped ISceneGUIService, which exposes its own DiContainer, to this global
        /// service.
        /// </summary>
        void SubscribeSceneGUI (ISceneGUIService sceneGuiService);
        GameObject CreateScreen(string prefabName);
        GameObject CreatePrefab(string prefabName);
        bool IsVRActive { get; }
    }
}
