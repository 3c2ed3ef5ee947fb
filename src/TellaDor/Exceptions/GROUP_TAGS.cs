namespace TellaDor.Exceptions
{
    /// <summary>
    /// Log tag of an error group (ErrorHandler casts the group number). The sources name no group
    /// tag, so a group's tag is its number.
    /// </summary>
    public enum GROUP_TAGS
    {
    }
}
