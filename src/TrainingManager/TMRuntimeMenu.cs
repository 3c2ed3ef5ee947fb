using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TrainingManager
{
	/// <summary>
	/// Runtime menu of the TM scene editor: knows whether a develop (script) panel is open, and enables the
	/// keyboard and mouse maps only while none is, so that typing in a panel does not drive the editor.
	/// </summary>
	public class TMRuntimeMenu : MonoBehaviour
	{
		[Inject]
		private IInputMapService _inputMapService;

		/// <summary> Is the script panel of an item open </summary>
		public bool ItemPanelOpen { get; set; }

		public bool IsAnyDevelopPanelOpen()
		{
			return ItemPanelOpen;
		}

		public void SetInputMaps()
		{
			bool enabled = !IsAnyDevelopPanelOpen();
			_inputMapService.SetKeyboardMapEnabled(enabled);
			_inputMapService.SetMouseMapEnabled(enabled);
		}
	}
}
