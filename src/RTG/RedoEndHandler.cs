/*
 * Delegate type that receives the undo/redo action at the end of a redo.
 */
namespace RTG
{
    public delegate void RedoEndHandler(IUndoRedoAction action);
}
