using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	/// <summary>
	///     Esfera de aguja de un cuadro de mandos (velocímetro, tacómetro): la aguja, el objetivo del conductor y las
	///     etiquetas y separadores que DashboardHandler dibuja según los ajustes del vehículo.
	/// </summary>
	public abstract class HDES_Dashboard : AbstractHComponentDescriptor
	{
		/// <summary>
		/// Aguja de la esfera; sus valores y ángulos los sobrescriben los ajustes del vehículo.
		/// </summary>
		public Needle _needle;

		/// <summary>
		/// Si la esfera muestra el objetivo del conductor (DriverTargetService).
		/// </summary>
		public bool _hasTarget;

		/// <summary>
		/// Arco (Image de relleno radial) que marca el rango objetivo.
		/// </summary>
		public Transform _targetTransform;

		/// <summary>
		/// Padre, prefab de etiqueta numérica y prefab de separador de la escala.
		/// </summary>
		public RectTransform _labelsParent;
		public Text _labelPrefab;
		public Image _separatorPrefab;

		/// <summary>
		/// Iluminación de la esfera cuando hay alguna luz encendida.
		/// </summary>
		public GameObject _illumination;
	}
}
