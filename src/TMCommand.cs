/// <summary> Editor commands of the TM scene editor, that the scene service executes, undoes and redoes </summary>
public static class TMCommand
{
    public interface ITMCommand
    {
        void Execute();

        void Undo();
    }
}
