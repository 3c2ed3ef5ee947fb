using UnityEngine;
using System.Collections.Generic;		// List
using UnityEngine.UI;					// Button
using SimuText;
using TellaDor.Services;
using Zenject;



namespace TellaDor.HUD
{
    /// <summary>
    /// Encapsula el comportamiento por defecto de los componentes de las pantallas, tales como ocultarse, mostrarse, etc.
    /// </summary>
	public abstract class AbstractHComponent : MonoBehaviour, IHComponent
	{
		public List<HWidget> hudElements;				// Each element within the component can be a direct child of the component or a child of a child, etc.
		public List<AbstractHComponent> hudComponents;	// Each component can optionally contain other components.

		/// <summary>
		/// Fields marked [Inject] stay null until Zenject injects this object.
		/// </summary>
		[Inject]
		TellaDor.SimulatorModes.ISimulatorModes _simulatorModes = null;

		public TellaDor.Services.ILocalizationService Localization => _localization;

		[Inject]
		private TellaDor.Services.ILocalizationService _localization = null;

		#region IHComponent implementation

		/// <summary>
		/// Identificador único del componente.
		/// </summary>
		public virtual string ComponentID { get { return GetHashCode().ToString(); } }

		/// <summary>
		/// Devuelve el descriptor de este componente, en el que está cargada la información de los textos de este componente.
		/// </summary>
		public IHComponentDescriptor ComponentDescriptor { get; protected set; }
		
		/// <summary>
		/// Datos de la pantalla con información para mostrar el componente.
		/// </summary>
		protected  object _screenData;
		public object ScreenData { get { return _screenData; } protected set { _screenData = value; } }

		/// <summary>
		/// Pantalla que contiene este componente.
		/// </summary>
		protected  IHScreen _screen;
		public IHScreen ParentScreen { get { return _screen; } protected set { _screen = value; } }


		[Inject]
		protected IGUIService _guiService = null;
		public IGUIService GUIService { get { return _guiService; } }

		/// <summary>
		/// Inicializa el componente (ej: muestra sus subcomponentes)
		/// </summary>
		public virtual void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_screen = screen;
			ComponentDescriptor = descriptor;

			if (hudComponents == null)
				hudComponents = new List<AbstractHComponent>(transform.childCount);

			if (hudElements == null)
				hudElements = new List<HWidget>();

			for (int i = 0; i < transform.childCount; i++)
			{
				HWidget widget = transform.GetChild(i).GetComponent<HWidget>();
				if (widget != null) 
				{
					widget.ParentComponent = this;
					widget.ContainerScreen = screen;
				}
			}
		}

		/// <summary>
		/// Muestra el componente con los datos de la pantalla.
		/// </summary>
		public abstract void ShowComponent(object screenData);

		/// <summary>
		/// Muestra el componente sin argumentos.
		/// </summary>
		public virtual void ShowComponent()
		{
			// Desactiva o activa el HUD e cada componente (o mejor el PANEL principal)
			if (ComponentDescriptor.RootPanel)
				ComponentDescriptor.RootPanel.gameObject.SetActive(true);
			else
				HUDTools.SetActive(gameObject, true);
		}

		/// <summary>
		/// Oculta el componente sin argumentos.
		/// </summary>
		public virtual void HideComponent()
		{
			//Desactiva o activa el HUD de cada componente (o mejor el RootPanel principal)
			if (ComponentDescriptor.RootPanel)
				ComponentDescriptor.RootPanel.gameObject.SetActive(false);
			else
				HUDTools.SetActive(gameObject, false);
		}

        #endregion

		/// <summary>
		/// Visuals helper functions.
		/// Toggle: Change graphic from pressed to non pressed and viceversa.
		/// Default image after start is non pressed state.
		/// </summary>
		protected void ToggleVisualActivation(Selectable toggle, bool active)
		{
			// Only Toggle controls change appearance; any other Selectable is ignored.
			if (toggle is Toggle)
			{
				if (active)
				{
					(((Toggle)toggle).targetGraphic as Image).sprite = ((Toggle)toggle).spriteState.pressedSprite;
				}
				else
				{
					// If no disabled sprite is set, the current sprite is left as it is.
					if (ObjectUtil.IsNotNull(((Toggle)toggle).spriteState.disabledSprite))
					{
						(((Toggle)toggle).targetGraphic as Image).sprite = ((Toggle)toggle).spriteState.disabledSprite;
					}
				}
			}
		}

		#region Protected colors
		/// <summary>
		/// Static, so one color instance is shared by all components.
		/// </summary>
		protected static Color whiteText = new Color(0.9f, 0.9f, 0.9f);
		#endregion


	}


    /// <summary>
    /// Extiende la funcionalidad de un AbstractHComponent incluyendo el soporte para mostrar y ocultar mensajes.
    /// </summary>
	public abstract class AbstractHComponentWithMessagingSupport : AbstractHComponent, ICanShowMessages
	{
		/// <summary>
		/// Subclasses must implement the message-object overload. The other overloads do nothing
		/// unless overridden.
		/// </summary>
		public abstract void ShowMessage(IHUDMessage message);
		
		public virtual void ShowMessage() {}
		
		public virtual void ShowMessage(string message) { }

		public virtual void HideMessage() { }

		public virtual void HideMessage(IHUDMessage message) { }
	}
}
