/*
 * Holds one sprite animation's settings (atlas, sprite name prefix, integer value range, playback
 * mode and seconds per frame) as mutable fields behind the IAnimDefinition properties, with no
 * validation, so minValue may exceed maxValue and frameSeconds may be zero.
 */
using SimuTools;				// ClassTools
using SimuText;
using UnityEngine;

namespace TellaDor.HUD
{
	public class AnimDefinition: IAnimDefinition
	{
		protected string m_atlas;
		protected string m_spritePrefix;
		protected int m_minValue;
		protected int m_maxValue;
		protected ANIM_PLAYBACK_MODE m_playbackType;
		protected float m_frameSeconds;
		
		/// <summary>
		/// Leaves strings null, numbers zero and playbackType at its enum default until the
		/// properties are assigned.
		/// </summary>
		public AnimDefinition ()
		{
		}

		public AnimDefinition(string atlas, string spritePrefix, int minValue, int maxValue, ANIM_PLAYBACK_MODE playbackType, float frameSeconds)
		{
			m_atlas=atlas;
			m_spritePrefix=spritePrefix;
			m_minValue=minValue;
			m_maxValue=maxValue;
			m_playbackType=playbackType;
			m_frameSeconds=frameSeconds;
		}

		#region IAnimDefinition implementation
		public string atlas{
			get{return m_atlas;}
			set{m_atlas=value;}
		}
		public string spritePrefix{
			get{return m_spritePrefix;}
			set{m_spritePrefix=value;}
		}
		public int minValue{
			get{return m_minValue;}
			set{m_minValue=value;}
		}
		public int maxValue{
			get{return m_maxValue;}
			set{m_maxValue=value;}
		}

		public ANIM_PLAYBACK_MODE playbackType{
			get{return m_playbackType;}
			set{m_playbackType=value;}
		}

		public float frameSeconds{
			get{return m_frameSeconds;}
			set{m_frameSeconds=value;}
		}
		#endregion
	}
}
