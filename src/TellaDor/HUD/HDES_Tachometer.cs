using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	/// <summary>
	///     Tacómetro de aguja de un TP, con los arcos verde, naranja y rojo de régimen
	/// </summary>
	public class HDES_Tachometer : HDES_Dashboard
	{
		/// <summary>
		/// Texto de unidades ("rpm x...")
		/// </summary>
		public Text _unitsText;

		/// <summary>
		/// Si tiene los arcos de régimen
		/// </summary>
		public bool _hasCircles;

		public Transform _circleGTransform;
		public Transform _circleOTransform;
		public Transform _circleRTransform;
	}
}
