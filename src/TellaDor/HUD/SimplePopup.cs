/*
 * Unity popup component that fills a title, a message and up to two buttons from popup data and
 * wires the buttons to a caller's callback. Localization, the GUI service and the optional camera
 * service come from Zenject injection before Show runs. Show may start a coroutine: WaitForClose
 * fires the default button's signal after closeAt seconds, and AutoClose closes the last popup
 * when there are no buttons. In VR the popup moves under the camera's HUD pivot. Child texts can
 * also swap to the static Arial or Bureau fonts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Zenject;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using System;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

namespace TellaDor.HUD
{
	public class SimplePopup : MonoBehaviour, IPopupPanel, IStackable
	{
        public TellaDor.Services.IGUIService guiManager { get; set; }

        public Text titleLabel;
		public Text messageLabel;
		public GameObject acceptButton;
		public GameObject cancelButton;

        [SerializeField] public Font staticArialFont;
        [SerializeField] public Font staticBureauFont;

        [Inject] protected ILocalizationService _localization;
        [Inject] ISimulatorModes _simulatorModes;

        protected IGUIService _guiService;
        private IAWSCameraService _cameraService;

        public IGUIService GUIService { get { return _guiService; } }

        protected RectTransform rootPanel;

        private bool _isVRActive;

        [Inject]
        private void Construct(
            ILocalizationService localization,
            IGUIService guiService,
            [InjectOptional] IAWSCameraService cameraService
            )
        {
            _localization = localization;
            _guiService = guiService;
            _cameraService = cameraService;

            // VR state is read once at injection; later changes in the GUI service are not seen
            // here.
            _isVRActive = guiService.IsVRActive;
        }

        protected virtual void Awake()
        {
            // Root used by GoBack and GoFront, taken in Awake from this object's RectTransform.
            rootPanel = gameObject.GetComponent<RectTransform>();
        }

        public virtual void Show(IPopupData data)
		{
            Show(data, null);
		}

		public virtual void Show(IPopupData data, Func<string, bool> callback)
		{
			// Bit values that match PopUpData.buttons: with 3 both buttons show, with 2 only
			// cancel.
			int ACCEPT = 1;
			int CANCEL = 2;

            HDialogButton acceptButtonComponent = null;
            HDialogButton cancelButtonComponent = null;

            if (titleLabel != null)
			{
                // The title object is hidden when the raw title is empty, but the localized text
                // is still assigned.
                titleLabel.gameObject.SetActive(!string.IsNullOrEmpty(data.title));
                titleLabel.text = _localization.Get(data.title);				
			}

			if (acceptButton != null || cancelButton != null)
			{                
				if (acceptButton != null)
				{
                    acceptButtonComponent = acceptButton.GetComponent<HDialogButton>();
                    acceptButtonComponent.signalCallback = callback;					
					// Enum.Parse throws when the signal string names no DIALOG_SIGNAL member.
					acceptButtonComponent.DialogSignal = (DIALOG_SIGNAL)Enum.Parse(typeof(DIALOG_SIGNAL), data.acceptButtonSignal);
					acceptButton.gameObject.SetActive((data.buttons & ACCEPT) == ACCEPT);
				}

				if (cancelButton != null)
				{
                    cancelButtonComponent = cancelButton.GetComponent<HDialogButton>();
                    cancelButtonComponent.signalCallback = callback;
					cancelButtonComponent.DialogSignal = (DIALOG_SIGNAL)Enum.Parse(typeof(DIALOG_SIGNAL), data.cancelButtonSignal);
					cancelButton.gameObject.SetActive((data.buttons & CANCEL) == CANCEL);
				}

				// A timed close is scheduled only when at least one button field is assigned. It
				// uses the accept button when defaultButtonSignal equals ACCEPT, and the cancel
				// button otherwise.
				if (data.closeAt > 0)
				{
				    HDialogButton defaultSignalButton = data.defaultButtonSignal == PopUpData.POPUP_ACCEPT ? acceptButtonComponent : cancelButtonComponent;
					StartCoroutine(WaitForClose(defaultSignalButton, data));
				}
			}

			// Popups with no buttons and autoClose set close themselves after closeAt seconds
			// through the GUI service's CloseLastPopup.
			if (data.buttons == 0 && data.autoClose)
			{
                StartCoroutine(AutoClose(data));
			}

			if (messageLabel != null)
			{
				messageLabel.text = _localization.Get(data.message);
                
				// The move to VR needs all of these: data asking for VR, VR active at injection, a
				// camera service, a child Canvas, and a main logic camera implementing the VR
				// extension.
				if (data.ShowInVR && _isVRActive && _cameraService != null)
				{
					Canvas canvas = GetComponentInChildren<Canvas>();
					if (canvas != null)
					{
						IVRLogicCameraExtension vrCamera = _cameraService.MainLogicCamera as IVRLogicCameraExtension;
						if (vrCamera != null)
						{							
							canvas.worldCamera = vrCamera.VRHudCamera;

							TransformUtils.AddChildAndResetItsLocalPositionAndRotation(vrCamera.HudPivot, transform);
						}
					}					
				}

                // The font swap and focus change happen only when a message label exists.
                CheckFontCharacter();

                EventSystem.current.SetSelectedGameObject(firtSelectedObject);
			}
        }

        public virtual void Close()
        {
        }

        protected void CheckFontsAccordingResolution()
        {
            // Fonts are swapped only when the screen is under 1080 pixels tall and the simulator
            // is in neither instructor nor replay mode.
            if (Screen.height < 1080 && !_simulatorModes.IsInstructorMode() && !_simulatorModes.IsReplayMode())
            {
                CheckFontCharacter();
            }
        }

        public virtual void GoBack()
        {
            if (rootPanel != null)
            {
                CanvasGroup canvasGroup = rootPanel.GetComponent<CanvasGroup>();
                if (canvasGroup != null)
                {
                    // Dims the popup to 20% opacity; GoFront restores full opacity. Both need a
                    // CanvasGroup on the root.
                    canvasGroup.alpha = .2f;
                }
            }
        }

        public virtual void GoFront()
        {
            if (rootPanel != null)
            {
                CanvasGroup canvasGroup = rootPanel.GetComponent<CanvasGroup>();
                if (canvasGroup != null)
                {
                    canvasGroup.alpha = 1f;
                }
            }
        }

        /// <summary>
        /// Nothing changes without the Arial font. Inactive texts are included. A font whose name
        /// contains the uppercase text ARIAL gets staticArialFont, any other gets staticBureauFont,
        /// and the earlier size is written back.
        /// </summary>
        private void CheckFontCharacter()
        {
            if (staticArialFont == null)
                return;

            Text[] texts = GetComponentsInChildren<Text>(true);
            
            for (int i = 0; i < texts.Length; i++)
            {
                var size = texts[i].fontSize;
                texts[i].font = texts[i].font.name.Contains("ARIAL") ? staticArialFont : staticBureauFont;
                texts[i].fontSize = size;
            }            
        }

        public GameObject firtSelectedObject
        {
            get
            {
                // Focus goes to the accept button first, then the cancel button, then the popup
                // itself.
                if (acceptButton != null) return acceptButton;
                if (cancelButton != null) return cancelButton;
                return gameObject;
            }
        }

        IEnumerator WaitForClose(HDialogButton defaultSignalButton, IPopupData data)
		{
			// WaitForSeconds uses scaled time, so the delay stretches or stops with
			// Time.timeScale.
			yield return new WaitForSeconds(data.closeAt);

            // Si el popup define una signalCallback hay que llamarla asi ya que el GUIService solo sabe llamar al callback de modo sincrono
            if (defaultSignalButton.signalCallback != null)
            {
                // The callback receives the button's signal name. Only a true result passes the
                // data's default signal string on to the GUI service.
                if (defaultSignalButton.signalCallback(defaultSignalButton.DialogSignal.ToString()))
                    guiManager.EvaluatePopupSignal(data.defaultButtonSignal == PopUpData.POPUP_ACCEPT ? data.acceptButtonSignal : data.cancelButtonSignal);
            }
            // Si la popup no define ningun callback hay que notificar al GUIService de la accion por defecto del popup
            else
                guiManager.EvaluatePopupSignal(data.defaultButtonSignal == PopUpData.POPUP_ACCEPT ? data.acceptButtonSignal : data.cancelButtonSignal);
        }

        IEnumerator AutoClose(IPopupData data)
        {
            // Reuses closeAt as the delay before closing the last popup.
            yield return new WaitForSeconds(data.closeAt);
            guiManager.CloseLastPopup();
        }
    }
}
