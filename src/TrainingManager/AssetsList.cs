/*
 * Unity asset forming a tree of menu categories: icons, description, nested sublists and
 * ScriptableUI entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TrainingManager
{
	[System.Serializable]
	public class AssetsList : ScriptableObject
	{
		public Sprite Icon;
		public Sprite IconHover;
		public string Description;
		public List<AssetsList> Sublists;
		public List<ScriptableUI> list;
	}
}
