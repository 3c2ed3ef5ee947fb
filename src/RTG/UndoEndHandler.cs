/*
 * Delegate type that receives the undo/redo action at the end of an undo.
 */
namespace RTG
{
    public delegate void UndoEndHandler(IUndoRedoAction action);
}
