/*
 * Collects a CIP code for either a student or an instructor, stores it in the context service and
 * then signals the login state machine. InitializeComponent casts the descriptor and wires the
 * input field and accept button. ShowComponent must run before accepting: it records whether the
 * user is a student, clears the field and picks the localized prompt. On accept, a non-empty entry
 * goes into the current student's or instructor's CIP. If the login FSM exists, the listeners are
 * then removed and the accept event is sent. An empty entry clears the field and shows the
 * incorrect-format message instead.
 */
using TellaDor.Configuration;
using TellaDor.HUD.DataObject;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_CIPLogin : AbstractHComponent
    {
        // Injected
        /// <summary>
        /// Services that allow a persistence of global data in the application.
        /// </summary>
        [Zenject.Inject] private IContextService _contextService;
        /// <summary>
        /// Lookup service for PlayMaker Based FSMs.
        /// </summary>
        [Zenject.Inject] private ProductFsmFactory _playmakerFsmGameObject;
        /// <summary>
        /// Service that allow localized string retriavl.
        /// </summary>
        [Zenject.Inject] private ILocalizationService _localization;
        
        // Private
        protected HDES_CIPLogin cipLoginDescriptor;
        private bool _isStudent;
        private PlayMakerFSM _loginFsm;

        #region Dependency Injection

        [Zenject.Inject]
        private void ResolveDependencies()
        {
	        // Runs on injection. The FSM comes from the GameObject the factory creates, and
	        // _loginFsm stays null if that object has no PlayMakerFSM, which makes accept store
	        // the CIP without sending any event.
	        _loginFsm = _playmakerFsmGameObject.CreateLoginFsm().GetComponent<PlayMakerFSM>();
        }

        #endregion

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
	        base.InitializeComponent(screen, descriptor);
	        
	        cipLoginDescriptor = descriptor as HDES_CIPLogin;
	        
	        cipLoginDescriptor.CIPInputField.onEndEdit.AddListener( a => UnfocusInput() );
	        cipLoginDescriptor.CIPInputField.onValueChanged.AddListener( a => FocusInput() );
	        cipLoginDescriptor.AcceptButton.GetComponent<Button>().onClick.AddListener(SaveCIPInContext);
        }

        public override void ShowComponent(object screenData)
        {
	        // A direct cast, so screenData must be an InfoScreenData; another type or null throws
	        // here or at the IsStudent read.
	        var screenDataParsed = (InfoScreenData) screenData;
	        _isStudent = screenDataParsed.IsStudent;
	        cipLoginDescriptor.CIPInputField.text = string.Empty;
	        cipLoginDescriptor.InfoHelpGroup.SetActive(false);
	        cipLoginDescriptor.UserText.text = _localization.Get(_isStudent ? "Locution_0064" : "Locution_0063"); 
        }
        
        private void SaveCIPInContext()
        {
	        if (ValidateCIP(cipLoginDescriptor.CIPInputField.text))
	        {
		        if (_isStudent)
			        _contextService.CurrentStudent.CIP = cipLoginDescriptor.CIPInputField.text;
		        else
			        _contextService.CurrentInstructor.CIP = cipLoginDescriptor.CIPInputField.text;

		        if (_loginFsm)
		        {
			        // Removing the listeners first means a second press cannot resend the accept
			        // event; ShowComponent does not re-add them, so only another
			        // InitializeComponent wires them again.
			        RemoveListeners();
					_loginFsm.SendEvent(cipLoginDescriptor.FsmAcceptEvent);		    	
		        }
	        }
	        else
	        {
		        cipLoginDescriptor.CIPInputField.text = string.Empty;  
		        cipLoginDescriptor.InfoHelpGroup.SetActive(false);
		        cipLoginDescriptor.IncorrectCIPFormat.gameObject.SetActive(true);
	        }
        }

        public bool ValidateCIP(string CIP)
        {
	        // Only null or the empty string fail; whitespace-only input passes.
	        return (CIP != null && !CIP.Equals(string.Empty));
        }
        
        private void FocusInput()
        {
	        cipLoginDescriptor.InfoHelpGroup.SetActive(true);
	        cipLoginDescriptor.IncorrectCIPFormat.gameObject.SetActive(false);
        }

        private void UnfocusInput()
        {
	        cipLoginDescriptor.InfoHelpGroup.SetActive(false);
	        // When editing ends, focus moves to the accept button so the next submit goes there.
	        EventSystem.current.SetSelectedGameObject(cipLoginDescriptor.AcceptButton.gameObject);
        }

        private void RemoveListeners()
        {
	        cipLoginDescriptor.CIPInputField.onEndEdit.RemoveAllListeners();
			cipLoginDescriptor.CIPInputField.onValueChanged.RemoveAllListeners();
			cipLoginDescriptor.AcceptButton.GetComponent<Button>().onClick.RemoveAllListeners();	
        }
    }
}
