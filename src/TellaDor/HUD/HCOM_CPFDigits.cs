/*
 * Manages a row of CPF digit widgets and passes the entered number to two PlayMaker FSMs, one for
 * the simulator and one for login. InitializeComponent looks up children named Digit1/Button
 * through Digit11/Button and registers each HWidget it finds with this component. GetCPF joins the
 * numbers of the registered HUD_E_CPFDigit widgets in the order they were added, and ResetCPF sets
 * them back to zero. HandleCPF writes that string into the login FSM variable whose name
 * ShowComponent took from the screen data, then sends the read event to both FSMs. If either FSM
 * is missing, HandleCPF and CancelCPF do nothing.
 */
using TellaDor.Configuration;
using TellaDor.HUD.DataObject;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_CPFDigits : AbstractHComponent
	{
		[Inject] private ProductFsmFactory _playmakerFSMGameObject;
		[Inject] private ILocalizationService _localization;
		
		protected string _fsmCpfReadEvent;
		protected string _fsmCpfCancelEvent;
		
		protected HDES_CPFDigits _descriptorCpfDigits;
		private string _cpfStringContainer;

		private PlayMakerFSM simulatorFsm;
		private PlayMakerFSM loginFsm;
		
		#region Dependency Injection

		[Inject]
		private void ResolveDependencies()
		{
			simulatorFsm = _playmakerFSMGameObject.CreateSimulatorFsm().GetComponent<PlayMakerFSM>();
			loginFsm = _playmakerFSMGameObject.CreateLoginFsm().GetComponent<PlayMakerFSM>();
		}

		#endregion

		#region interface member methods
		/// <summary>
		/// The loop bound of 12 covers indices 1 through 11; a missing child, or a child without an
		/// HWidget, is skipped silently.
		/// </summary>
		public override void InitializeComponent( IHScreen screen, IHComponentDescriptor descriptor )
		{
			base.InitializeComponent( screen, descriptor );

			_descriptorCpfDigits = descriptor as HDES_CPFDigits;
			for (int i = 1; i < 12; i++)
			{
				Transform t = transform.Find($"Digit{i}/Button");
				if (t != null)
				{
					HWidget w = t.GetComponent<HWidget>();
					if (w != null)
						{
						w.ParentComponent = this;
						this.hudElements.Add(w);
					}
				}
			}
		}
		#endregion

		public void CancelCPF()
		{
			if( simulatorFsm != null && loginFsm != null )
			{
				simulatorFsm.SendEvent( _fsmCpfCancelEvent );	
				loginFsm.SendEvent( _fsmCpfCancelEvent );
			}
		}
		
		public void HandleCPF() 
		{
			string cpf = GetCPF();
			Debug.Log( "CPF Confirmado" );
			if( simulatorFsm != null && loginFsm != null  )
			{
				// If the login FSM has no string variable with that name, the value is dropped but
				// the read events are still sent.
				HutongGames.PlayMaker.FsmString receiveField = loginFsm.Fsm.Variables.FindFsmString(_cpfStringContainer);
				if( receiveField != null )
				{
					receiveField.Value = cpf;
				}
				
				simulatorFsm.SendEvent( _fsmCpfReadEvent );
				loginFsm.SendEvent( _fsmCpfReadEvent );
			}
		}
		
		public string GetCPF() 
		{
			string ret = string.Empty;
			foreach( HWidget w in this.hudElements )
			{
				// The type check is an exact match, so subclasses of HUD_E_CPFDigit are skipped.
				// For example, digits holding 1, 2 and 3, added in that order, give "123".
				if( w.GetType() == typeof(HUD_E_CPFDigit) )
				{
					HUD_E_CPFDigit cpfDigit = (HUD_E_CPFDigit) w;
					ret += cpfDigit.number.ToString();
				}
			}
			return ret;
		}

		public void ResetCPF()
		{
			Debug.Log("Reset CPF");
			foreach( HWidget w in this.hudElements )
			{
				if( w.GetType() == typeof(HUD_E_CPFDigit) )
				{
					HUD_E_CPFDigit cpfDigit = (HUD_E_CPFDigit) w;
					cpfDigit.number = 0;
				}
			}
		}
		public override void ShowComponent(object screenData)
		{
			// If CPFScreenData is a class, a null screenData passes the cast, and the read event,
			// variable name and title from the previous show are kept.
			var screenDataParsed = (CPFScreenData) screenData;
			if (screenDataParsed != null)
			{
				_fsmCpfReadEvent = screenDataParsed.CpfReadFsmEventName;
				_cpfStringContainer = screenDataParsed.CpfStringContainer;
				_descriptorCpfDigits.formTitle.text = _localization.Get(screenDataParsed.IsStudent ? "Locution_2054":"Locution_2053");
			}
		}
	}
}
