using TellaDor;

/// <summary>
/// Editor of one kind of item of the exercise template being edited (T: item, K: its key)
/// </summary>
public interface ITrainingManagerEditorItemsManager<T, K>
{
	void Init(ExerciseTemplate et);

	void SetItem(T item);

	K AddOrModify(T item);

	T GetItem(K id);

	void DeleteItem(K id);

	/// <summary> TRUE if exactly one item of the exercise has the name </summary>
	bool Unique(string name);
}
