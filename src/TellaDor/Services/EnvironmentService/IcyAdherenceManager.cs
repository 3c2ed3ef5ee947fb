/*
 * Shows or hides scene objects tagged "IcyLateral" and sets the icy-lateral and surface-covering
 * shader globals. Apply shows the objects and writes the IcyAdherentModifier values. Revert hides
 * them and zeroes the values, using black as the cleared covering colour.
 */
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	public class IcyAdherenceManager : ModifiersManager
	{
		private static Camera[] camerasWithEffects;

		private GameObject[] _icyLateralGO;
		private IcyAdherentModifier _modifierEnvironmentDefault;

		/// <summary>
		/// The objects are found at construction and hidden at once, so the ice stays off until
		/// Apply.
		/// </summary>
		public IcyAdherenceManager()
		{
			_modifierManagerType = EnvironmentParams.TModifiers.ICY_ADHERENCE;
			LoadGo();
			SetGo(false);
		}

		private void LoadGo()
		{
			// Unity finds only active objects and throws if the tag is not defined. Because
			// SetGo(false) deactivates them, a later search would miss them, so the array from
			// construction is the one reused.
			_icyLateralGO = GameObject.FindGameObjectsWithTag("IcyLateral");
		}
		
		private void SetGo(bool value)
		{
			foreach (GameObject go in _icyLateralGO)
			{
				go.SetActive(value);
			}
		}
		
		public override void SetPresetDefault(IModifierEnvironment modifier)
		{
			_modifierEnvironmentDefault = modifier as IcyAdherentModifier;
		}

		public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
		{
			// Reloads only when the array is null; an empty array is kept as it is.
			if (ObjectUtil.IsNull(_icyLateralGO))
			{
				LoadGo();	
			}

			if (ObjectUtil.IsNotNull(_icyLateralGO))
			{
				SetGo(true);	
			}

			// The same intensity goes to both lateral-ice global names. These values come from the
			// preset, not from the override.
			Shader.SetGlobalFloat("_IcyLateralIntensity", _modifierEnvironmentDefault.IcyAdherenceIntensity);
			Shader.SetGlobalFloat("LateralIcyAssetIntensity", _modifierEnvironmentDefault.IcyAdherenceIntensity);

			Shader.SetGlobalFloat("_Covering", _modifierEnvironmentDefault.Covering);
			Shader.SetGlobalFloat("_CoveringDensity", _modifierEnvironmentDefault.CoveringDensity);
			Shader.SetGlobalColor("_CoveringColor", _modifierEnvironmentDefault.CoveringColor);
			Shader.SetGlobalFloat("_SpecularCoveringIntensity", _modifierEnvironmentDefault.SpecularCoveringIntensity);
			Shader.SetGlobalFloat("_GlossCoveringIntensity", _modifierEnvironmentDefault.GlossCoveringIntensity);
		}

		public override void Revert()
		{
			if (ObjectUtil.IsNull(_icyLateralGO))
			{
				LoadGo();
			}

			if (ObjectUtil.IsNotNull(_icyLateralGO))
			{
				SetGo(false);	
			}

			Shader.SetGlobalFloat("LateralIcyAssetIntensity", 0.0f);
			Shader.SetGlobalFloat("_IcyLateralIntensity", 0.0f);
			Shader.SetGlobalFloat("_Covering", 0.0f);
			Shader.SetGlobalFloat("_CoveringDensity", 0.0f);
			// Black is used as the cleared covering colour.
			Shader.SetGlobalColor("_CoveringColor", Color.black);
			Shader.SetGlobalFloat("_SpecularCoveringIntensity", 0.0f);
			Shader.SetGlobalFloat("_GlossCoveringIntensity", 0.0f);
		}
		
		public void DeactivateModifier()
		{
		}
	}
}
