/// <summary>
/// Plain mutable holder of a Name string and a Pid integer, with no behavior.
/// </summary>
internal class Proc
{
    public string Name;
    public int Pid;
}
