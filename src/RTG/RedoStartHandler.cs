/*
 * Delegate type that receives the undo/redo action at the start of a redo.
 */
namespace RTG
{
    public delegate void RedoStartHandler(IUndoRedoAction action);
}
