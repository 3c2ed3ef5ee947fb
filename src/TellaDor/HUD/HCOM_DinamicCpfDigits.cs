/*
 * A CPF digit component that builds its digit buttons at runtime, one per digit the product model
 * specifies, instead of using fixed children. ShowComponent starts a coroutine and then calls the
 * base ShowComponent, which records the FSM variable name and title from the screen data. The
 * coroutine removes old grid widgets and waits a frame. It then instantiates the CPFDigit prefab
 * for each digit, links each digit to the next and marks the last one. After another frame it lays
 * out the grid and selects the first digit.
 */
using System.Collections;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_DinamicCpfDigits : HCOM_CPFDigits
	{
		#region Dependency Injection

		[Inject]
		private IConfiguration _configuration;
		[Inject] 
		private IInputService input;

		#endregion
		
		private IHComponentDescriptor _descriptor;
		
		public override void InitializeComponent( IHScreen screen, IHComponentDescriptor descriptor )
		{
			base.InitializeComponent( screen, descriptor );
			_screen = screen;
			_descriptor = descriptor;
		}

		public override void ShowComponent(object screenData)
		{
			StartCoroutine( PopulateScreen(_screen, _descriptor) );
			base.ShowComponent(screenData);
		}

		private IEnumerator PopulateScreen( IHScreen screen, IHComponentDescriptor descriptor )
		{
			// Clear de grid
			Transform t = _descriptorCpfDigits.grid.transform;
			// Widgets under the grid are removed from hudElements before their GameObjects are
			// destroyed, so GetCPF and ResetCPF stop seeing stale digits; widgets outside the grid
			// stay registered.
			hudElements.RemoveAll(w => w.transform.IsChildOf(t));
			if (t.childCount > 0)
			{
				for( int i = t.childCount - 1; i >=0; i--)
				{
					HUDTools.Destroy(t.GetChild(i).gameObject);		
				}
			}
			// Gives the destroy calls a frame to take effect before new children are added to the
			// grid.
			yield return new WaitForEndOfFrame();
			
			_descriptorCpfDigits = descriptor as HDES_CPFDigits;
			if (_descriptorCpfDigits == null)
			{
				Debug.Log("CPFDigits Descriptor is null");
				yield break;
			}

			_descriptorCpfDigits.infoHelpGroup.GetComponent<CanvasGroup>().alpha = 0f;
			int digits = _configuration.ProductModel.CPFDigits;
			Button firstButton = null;
			HUD_E_CPFDigit lastCpfDigit = null;
			// Digits are numbered from 1. With CPFDigits at 0 or less, no digits are created,
			// firstButton stays null and nothing is selected.
			for (int i = 1; i <= digits; i++)
			{
				GameObject digitItem = Resources.Load<GameObject>("CPFDigit");
				if (digitItem != null && _descriptorCpfDigits != null)
				{
					GameObject go = HUDTools.AddChild(_descriptorCpfDigits.grid.gameObject, digitItem);
					go.name = $"Digit_{i}";
					GameObject goButton = go.transform.Find("Button").gameObject;
					HUD_E_CPFDigit cpfDigit = goButton.GetComponent<HUD_E_CPFDigit>();
					cpfDigit.Init(input);
					HWidget component = goButton.GetComponent<HWidget>();
					Button button = goButton.GetComponent<Button>(); 
					if (i == 1)
						firstButton = button;
					component.ParentComponent = this;
					hudElements.Add(component);

					if(i == digits)
					{
						cpfDigit.okInformation = _descriptorCpfDigits.infoHelpGroup;
						cpfDigit.lastDigit = true;
						// This runs a frame after ShowComponent returns, so it replaces the read
						// event name the base ShowComponent took from the screen data.
						_fsmCpfReadEvent = _descriptorCpfDigits.CPFConfirmReadEventName;
					}
					
					if (ObjectUtil.IsNotNull(lastCpfDigit))
					{
						// Each digit's rightButton points to the next digit's button, and the last
						// digit has none set here.
						lastCpfDigit.rightButton = goButton;
					}

					lastCpfDigit = cpfDigit;
				}
			}
			
			// Waiting another frame lets the new children exist before the grid layout is
			// recalculated and focus is set.
			yield return new WaitForEndOfFrame();

			if (firstButton != null)
			{
				screen.firstSelectableObject = firstButton.gameObject;
				_descriptorCpfDigits.grid.SetLayoutHorizontal();
				_descriptorCpfDigits.grid.SetLayoutVertical();
				
				EventSystem.current.SetSelectedGameObject(firstButton.gameObject);	
			}
		}
	}
}
