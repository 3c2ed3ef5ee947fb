/*
 * Names the two undo/redo operations: Undo and Redo.
 */
namespace RTG
{
    public enum UndoRedoOpType
    {
        Undo,
        Redo
    }
}
