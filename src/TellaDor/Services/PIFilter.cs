namespace TellaDor.Services
{
    /// <summary>
    /// Filter of the input of the instructor post (PI): the PI reads its input through it.
    /// These sources do not say what the PI filters out: everything passes through to the decorated service.
    /// </summary>
    public class PIFilter : InputFilter
    {
    }
}
