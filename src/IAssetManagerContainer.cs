using UnityEngine;

/// <summary>
/// Keeps the scene objects of the items of a manager, to save their scripts
/// </summary>
public interface IAssetManagerContainer
{
	void AddObject(GameObject gameObject);

	void RemoveObject(GameObject gameObject);

	void ClearObjectList();

	void SaveScripts();
}
