using UnityEngine;

/// <summary>
/// Editor of the assets placed in the scene of the exercise template being edited (T: asset, K: its key)
/// </summary>
public interface ITrainingManagerEditorAssetsManager<T, K> : ITrainingManagerEditorItemsManager<T, K>
{
	K AddOrModify(string name, string guid, Vector3 position, Vector3 rotation, Vector3 scale, bool enabled);

	/// <summary> 0 if the assets are right, else the error code </summary>
	int Validate();

	/// <summary> Name of the first asset with a wrong script, or an empty string </summary>
	string FirstWrongItem();
}
