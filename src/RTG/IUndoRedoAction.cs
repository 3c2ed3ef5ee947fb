/*
 * Undo/redo action contract with Execute, Undo and Redo, plus a callback for removal from the
 * undo/redo stack.
 */
namespace RTG
{
    public interface IUndoRedoAction
    {
        void Execute();
        void Undo();
        void Redo();

        void OnRemovedFromUndoRedoStack();
    }
}
