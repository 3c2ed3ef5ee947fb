/*
 * Delegate type that receives the undo/redo action at the start of an undo.
 */
namespace RTG
{
    public delegate void UndoStartHandler(IUndoRedoAction action);
}
