/*
 * Describes one popup: its title, message and icon, which buttons to show and the signal string
 * each button sends, plus timing and monitor options. Every constructor chains down to the
 * parameterless one, so the signals start from the ACCEPT and CANCEL constants before any overload
 * replaces the accept and cancel signals. Longer overloads add fields on top of the shorter ones
 * they call.
 */
using UnityEngine;

namespace TellaDor.HUD
{
	public class PopUpData : ScriptableObject, IPopupData
	{
		// Constantes identificadoras del tipo de botones
		public const string POPUP_ACCEPT = "ACCEPT";
		public const string POPUP_CANCEL = "CANCEL";

        /// <summary>
        /// hideScreenOnShow and defaultMonitor start true; the other backing fields start at zero
        /// or false.
        /// </summary>
        protected float m_closeAt; protected bool m_autoClose; protected bool m_hideScreenOnShow = true;
        protected int m_numMonitorContainer; protected bool m_defaultMonitor = true;
        public virtual string title { get; set; }
		/// <summary>
		/// Bit flags read by SimplePopup: 1 shows the accept button, 2 the cancel button, 3 both
		/// and 0 none.
		/// </summary>
		public int buttons { get; set; }
		public virtual string message { get; set; }
		public string atlas { get; set; }
		public string icon { get; set; }

		/// <summary>
		/// SimplePopup parses these strings with Enum.Parse into DIALOG_SIGNAL, so each must match
		/// a member name.
		/// </summary>
		public string acceptButtonSignal { get; set; }
		public string cancelButtonSignal { get; set; }
		public string defaultButtonSignal { get; set; }

		public bool ShowInVR  { get; set; }
		/// <summary>
		/// Delay in seconds. SimplePopup starts a timed close only when this is above zero and a
		/// button exists, or when autoClose is set and there are no buttons.
		/// </summary>
		public float closeAt { get => m_closeAt; set => m_closeAt = value; }
		public bool autoClose { get => m_autoClose; set => m_autoClose = value; }
		public bool hideScreenOnShow { get => m_hideScreenOnShow; set => m_hideScreenOnShow = value; }
        public int numMonitorContainer { get => m_numMonitorContainer; set => m_numMonitorContainer = value; }
        public bool defaultMonitor { get => m_defaultMonitor; set => m_defaultMonitor = value; }

        public PopUpData()
		{
            acceptButtonSignal = PopUpData.POPUP_ACCEPT;
            cancelButtonSignal = PopUpData.POPUP_CANCEL;
            // The default button is accept; no constructor here changes it.
            defaultButtonSignal = PopUpData.POPUP_ACCEPT;
        }

        public PopUpData(string message) : this()
		{
			this.message = message;
		}

		public PopUpData(int buttons, string message) : this()
		{
			this.buttons = buttons;
			this.message = message;

		}

		public PopUpData(int buttons, string message, float closeAt) : this(buttons, message)
		{			
			this.closeAt = closeAt;
		}

		public PopUpData(string title, int buttons, string message) : this(buttons, message)
		{
			this.title = title;
		}

		public PopUpData(string title, int buttons, string message, string acceptButtonSignal, string cancelButtonSignal) : this(title, buttons, message)
		{
			this.acceptButtonSignal = acceptButtonSignal;
			this.cancelButtonSignal = cancelButtonSignal;
		}

		public PopUpData(string title, int buttons, string message, string acceptButtonSignal, string cancelButtonSignal, float closeAt) : this(title, buttons, message, acceptButtonSignal, cancelButtonSignal)
		{
			this.closeAt = closeAt;
		}

		/// <summary>
		/// Goes through the title overload with an empty title, which SimplePopup hides.
		/// </summary>
		public PopUpData(int buttons, string message, string acceptButtonSignal, string cancelButtonSignal) : this(string.Empty, buttons, message, acceptButtonSignal, cancelButtonSignal)
		{
		}

		public PopUpData(int buttons, string message, string acceptButtonSignal, string cancelButtonSignal, float closeAt) : this(string.Empty, buttons, message, acceptButtonSignal, cancelButtonSignal)
		{
			this.closeAt = closeAt;
		}

		public PopUpData(string title, int buttons, string message, string atlas, string icon, string acceptButtonSignal, string cancelButtonSignal) : this(title, buttons, message, acceptButtonSignal, cancelButtonSignal)
		{
			this.atlas				= atlas;
			this.icon				= icon;
		}

		public PopUpData(string title, int buttons, string message, string atlas, string icon, string acceptButtonSignal, string cancelButtonSignal, float closeAt) : this(title, buttons, message, atlas, icon, acceptButtonSignal, cancelButtonSignal)
		{
			this.closeAt = closeAt;
		}
	}
}
